using TeltaTro.MelsaNex.RensaVio.Properties;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Raised for forbidden responses. When the error code shows exhausted credits, the message
    /// changes to explain when credits refresh.
    /// </summary>
    [Serializable]
    public class LiApiForbiddenException : LiApiException
    {
        /// <summary>
        /// Initializes a new instance of LiApiForbiddenException.
        /// </summary>
        /// <param name="ex">The exception that is the cause of the current exception.</param>
        public LiApiForbiddenException(Exception ex)
            : base(ex)
        {
        }

        /// <summary>
        /// Initializes a new instance of LiApiForbiddenException with serialized exception data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiForbiddenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// OutOfCredits is written beside the base exception data during serialization.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The value is computed from the error codes when GetObjectData runs.
            info.AddValue("OutOfCredits", this.OutOfCredits);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Chooses the credits message only for the out-of-credits error code. Every other
        /// forbidden error keeps the base message.
        /// </summary>
        public override string Message
        {
            get
            {
                if (this.OutOfCredits)
                    return _forbiddenMessage;
                else
                    return base.Message;
            }
        }

        /// <summary>
        /// Determines whether the current exception is the product of the current subscription being out of credits.
        /// </summary>
        public bool OutOfCredits
        {
            get
            {
                // The check is an exact error-code match through ContainsErrorCode.
                return this.ContainsErrorCode("PB-APIM-ERR-0404");
            }
        }

        /// <summary>
        /// The message to be displayed if the Forbidden error is caused by being out of credits.
        /// </summary>
        private static string _forbiddenMessage
        {
            get
            {
                // Read once so the lookup runs a single time per message.
                var timeUntilNextRefresh = _timeUntilNextRefresh;

                if (timeUntilNextRefresh == null)
                    return Resources.LiApi_Forbidden_Message_No_Info;

                // Days is truncated, e.g. 2 days 20 hours shows as 2.
                return string.Format(Resources.LiApi_Forbidden_Message, timeUntilNextRefresh.Value.Days);
            }
        }

        /// <summary>
        /// Returns the amount of time remaining until the start of the new subscription period.
        /// </summary>
        private static TimeSpan? _timeUntilNextRefresh
        {
            get
            {
                try
                {
                    // Both null-conditional steps fall through to null when there are no user
                    // details or no subscription info.
                    return LiApiUserAuthenticationHandler.LiApiUserDetails?.RefreshSubscriptionInfo(IntPtr.Zero)?.TimeUntilNextQuotaPeriod;
                }
                catch 
                {
                    /* swallow any errors */
                }

                // Any failure or missing data results in the message that has no refresh time.
                return null;
            }
        }
    }
}
