/*
 * Exception for API failures that carries the HTTP status, the JSON error list parsed from the
 * response, and the WebExceptionStatus. All public constructors funnel into the protected one.
 * That constructor reads status and errors from the given response, or from an inner
 * WebException's response when none is given. Message appends the server's error lines, a timeout
 * text or a connection-failure text. Serialization saves and restores those three values next to
 * the base exception data.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using TeltaTro.MelsaNex.micm;
using TeltaTro.MelsaNex.RensaVio.Properties;

namespace TeltaTro.MelsaNex.RensaVio
{
    [Serializable]
    public class LiApiException : Exception
    {
        /// <summary>
        /// With a null inner exception, the message is null as well.
        /// </summary>
        public LiApiException(Exception innerException) 
            : this(innerException?.Message, innerException)
        {}

        /// <summary>
        /// When the inner exception is a WebException with an HTTP response, that response is used
        /// for StatusCode and Errors.
        /// </summary>
        public LiApiException(string message, Exception innerException = null) : 
            this(message, innerException, (innerException as WebException)?.Response as HttpWebResponse) {}

        public LiApiException(string message, HttpWebResponse response) 
            : this(message, null, response) {}

        protected LiApiException(string message, Exception innerException, HttpWebResponse response) 
            : base(message, innerException) 
        {
            // Without a response, StatusCode is null. Errors is null whenever parsing fails,
            // because GetErrorContent swallows every exception.
            StatusCode = response?.StatusCode;
            Errors = GetErrorContent(response);
            _webExceptionStatus = (innerException as WebException)?.Status;
        }

        [Serializable]
        [DataContract]
        public class LiApiErrors
        {
            [DataMember]
            public LiApiError[] errors;
            /// <summary>
            /// Formats each non-null entry as "[code] description", one per line, with the trailing
            /// newline removed. Entries {E1,"bad"} and {E2,"worse"} become "[E1] bad\n[E2] worse".
            /// Both a null array and an empty array give an empty string.
            /// </summary>
            public override string ToString()
            {
                return errors?.Where(error => error != null)
                           .Aggregate(string.Empty, (current, error) =>
                               current + $"[{error.errorCode}] {error.errorDescription}{Environment.NewLine}")
                           .TrimEnd(Environment.NewLine.ToCharArray()) ?? string.Empty;
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            protected LiApiErrors(SerializationInfo info, StreamingContext context)
            {
                errors = info.GetValue("errors", typeof(LiApiError[])) as LiApiError[];
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null)
                {
                    throw new ArgumentNullException(nameof(info));
                }
                info.AddValue("errors", errors);
            }
        }

        [Serializable]
        [DataContract(Name = "errors" )]
        public class LiApiError
        {
            [DataMember]
            public string errorCode;
            [DataMember]
            public string errorDescription;
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            protected LiApiError(SerializationInfo info, StreamingContext context)
            {
                errorCode = info.GetValue("errorCode", typeof(string)) as string;
                errorDescription = info.GetValue("errorDescription", typeof(string)) as string;
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null)
                {
                    throw new ArgumentNullException(nameof(info));
                }
                info.AddValue("errorCode", errorCode);
                info.AddValue("errorDescription", errorDescription);
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Errors = info.GetValue("Errors", typeof(LiApiErrors)) as LiApiErrors;
            StatusCode = info.GetValue("StatusCode", typeof(HttpStatusCode?)) as HttpStatusCode?;
            _webExceptionStatus = info.GetValue("_webExceptionStatus", typeof(WebExceptionStatus)) as WebExceptionStatus?;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("Errors", Errors);
            info.AddValue("StatusCode", StatusCode);
            info.AddValue("_webExceptionStatus", _webExceptionStatus);
            base.GetObjectData(info, context);
        }
        /// <summary>
        /// The base message, a newline and the extra text, with trailing newline characters
        /// trimmed, so an empty extra part adds nothing. "Failed" plus "[E1] bad" gives
        /// "Failed\n[E1] bad".
        /// </summary>
        public override string Message => $"{base.Message}{Environment.NewLine}{_additionalMessage}".TrimEnd(Environment.NewLine.ToCharArray());

        public LiApiErrors Errors { get; }
        public HttpStatusCode? StatusCode { get; }

        private WebExceptionStatus? _webExceptionStatus { get;  }

        //WebExceptionStatus.Timeout
        private bool _isTimeout => (int)WebExceptionStatus.Timeout == (int?)_webExceptionStatus ||
                                   (int)HttpStatusCode.RequestTimeout == (int?)StatusCode ||
                                   (int)HttpStatusCode.GatewayTimeout == (int?)StatusCode;

        /// <summary>
        /// Server errors take priority. Only when Errors is null and the inner exception is a
        /// WebException does this fall back to fixed text: timeout text for
        /// WebExceptionStatus.Timeout, HTTP 408 or HTTP 504, otherwise connection-failed text. A
        /// parsed but empty error list yields "" and suppresses the fallback.
        /// </summary>
        protected string _additionalMessage
        {
             get
             {
                 var additionalMessage = Errors?.ToString();
                 if (additionalMessage == null)
                 {
                     if (!(InnerException is WebException))
                     {
                         return string.Empty;
                     }

                     additionalMessage = _isTimeout
                         ? Resources.LiApiException_Timeout_Message
                         : Resources.LiApiException_Connection_Failed_Message;
                 }

                 return additionalMessage;
             }
        }

        /// <summary>
        /// False when no error list was parsed. Otherwise it matches codes exactly, with case
        /// sensitivity.
        /// </summary>
        public bool ContainsErrorCode(string errorCode)
        {
            return Errors?.errors != null && Errors.errors.Any(error => errorCode == error.errorCode);
        }

        /// <summary>
        /// Any parsing failure, including a missing response or a non-JSON body, yields null.
        /// </summary>
        private static LiApiErrors GetErrorContent(WebResponse response)
        {
            LiApiErrors content = null;
            try
            {
                content = JsonRequestFactory.GetJsonResponse<LiApiErrors>(response);
            }
            catch (Exception)
            {
                // Just swallow this.  There's nothing we can do since we won't have any content.
            }

            return content;
        }
    }
}
