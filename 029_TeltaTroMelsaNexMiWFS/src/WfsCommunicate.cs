using System;
using System.Net;
using System.Net.Cache;
using System.IO;

using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.MiWFS
{
	/// <summary>
    /// Class to communicate with a WFS server.
    /// </summary>
    public class WfsCommunicate
	{
        protected Uri _getUri;
        protected Uri _postUri;
        protected IntPtr _hwndOwner;
        protected int _requestTimeout;
        protected int _readWriteTimeout;

        /// <summary>
        /// Exception that can be thrown from methods in this class.
        /// </summary>
        public class WfsCommunicateException : System.Exception
		{
			/// <summary>
			/// Constructor for an exception based on another exception.
			/// </summary>
			/// <param name="msg">message string</param>
			/// <param name="inner">Inner exception</param>
			public WfsCommunicateException(string msg, System.Exception inner) : base(msg, inner)
			{
			}
			
			/// <summary>
			/// Constructor for an exception based on another exception.
			/// </summary>
			/// <param name="inner">Inner exception</param>
			public WfsCommunicateException(System.Exception inner) : base("", inner)
			{
			}

			/// <summary>
			/// Constructor for an simple exception.
			/// </summary>
			/// <param name="msg">message string</param>
			protected WfsCommunicateException(string msg) : base(msg)
			{
			}
		}

        /// <summary>
        /// Exception thrown when the URI is invalid.
        /// </summary>
        public class WfsUriException : WfsCommunicateException
		{
			/// <summary>
			/// Constructor for UrlException.
			/// </summary>
			/// <param name="msg">message string</param>
			public WfsUriException(string msg) : base(msg)
			{
			}
		}

        /// <summary>
        /// Exception thrown when a webexception is "ok" but there is an exceptionreport also.
        /// </summary>
        public class WfsExceptionReportException : WfsCommunicateException
        {
            /// <summary>
            /// Constructor for ExceptionReportException.
            /// </summary>
            /// <param name="msg">message string</param>
            public WfsExceptionReportException(string msg) : base(msg)
            {
            }
        }

        /// <summary>
        /// Constructor that takes a single uri for get and post methods.
        /// </summary>
        /// <param name="uri">The single destination for get and post requests.</param>
        /// <param name="hwndOwner">The window handle of the parent window.</param>
        /// <param name="requestTimeout">The time, in milliseconds, to wait until the request to the server times out.</param>
        /// <param name="readWriteTimeout">The time, in milliseconds, between messages to the server until the request times out.</param>
        public WfsCommunicate(string uri, IntPtr hwndOwner, int requestTimeout, int readWriteTimeout)
			: this(uri, uri, hwndOwner, requestTimeout, readWriteTimeout)
		{
			// The chained constructor has already set both addresses from the same string; this
			// parses it again for the Get address only.
			_getUri = new Uri(uri);
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="getUri">The destination for Get requests</param>
        /// <param name="postUri">The destination for Post requests</param>
        /// <param name="hwndOwner">The window handle of the parent window.</param>
        /// <param name="requestTimeout">The time, in milliseconds, to wait until the request to the server times out.</param>
        /// <param name="readWriteTimeout">The time, in milliseconds, between messages to the server until the request times out.</param>
        public WfsCommunicate(string getUri, string postUri, IntPtr hwndOwner, int requestTimeout, int readWriteTimeout)
        {
            try
            {
                // One or both must be not null
                if (getUri == null && postUri == null)
                {
                    // Either address alone is enough; Get or Post then throws at send time if its
                    // own address is missing.
                    throw new ArgumentException(string.Format("Arguments {0} and {1} cannot both be null.", "getUri", "postUri"));
                }
                if (IntPtr.Zero == hwndOwner)
				{
					throw new ArgumentException(string.Format("Argument {0} cannot be zero.", "hwndOwner"), "hwndOwner");
				}
				if (requestTimeout < 1)
				{
					throw new ArgumentException(string.Format("Argument {0} cannot be zero or negative.", "requestTimeout"), "requestTimeout");
				}
				if (readWriteTimeout < 1)
				{
					throw new ArgumentException(string.Format("Argument {0} cannot be zero or negative.", "readWriteTimeout"), "readWriteTimeout");
				}
				
				// A null address is kept as null rather than parsed, so ValidateUri must accept
				// null.
				_getUri = null != getUri ? new Uri(getUri) : null;
                // Validation runs right after parsing so that a non-HTTP scheme fails as a
                // WfsUriException before any field but the addresses is set.
                ValidateUri(_getUri);
                _postUri = null != postUri ? new Uri(postUri) : null;
                ValidateUri(_postUri);
                _hwndOwner = hwndOwner;
				_requestTimeout = requestTimeout;
				_readWriteTimeout = readWriteTimeout;
			}
			catch (WfsUriException)
			{
                // WfsUriException is already a WfsCommunicateException and carries the bad scheme
                // as its message, so it passes through unwrapped.
                throw;
            }
            catch (UriFormatException x)
            {
                // Malformed address text keeps the parser's message so it can be shown as is.
                throw new WfsCommunicateException(x.Message, x);
            }
            catch (Exception x)
            {
                // Argument checks above end up here, so callers only ever see
                // WfsCommunicateException from this constructor.
                throw new WfsCommunicateException(x);
            }
        }

        /// <summary>
        /// Only http and https are accepted; the message of the exception is just the rejected
        /// scheme, for example "ftp".
        /// </summary>
        private static void ValidateUri(Uri uri)
        {
            if (null != uri && 
                uri.Scheme != Uri.UriSchemeHttp && 
                uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new WfsUriException(uri.Scheme);
            }            
        }

        /// <summary>
        /// HTTP Get operation.
        /// </summary>
        /// <param name="responseFilename">Name of file to write response.</param>
        public void Get(string responseFilename)
        {
            SendWebRequest(_getUri, null, responseFilename);
        }

        /// <summary>
        /// HTTP Post operation.
        /// </summary>
        /// <param name="postFilename">Name of file with post data.</param>
        /// <param name="responseFilename">Name of file to write response.</param>
        /// <param name="keepPostFile">Do not delete the file containing the POST data if true.</param>
        public void Post(string postFilename, string responseFilename, bool keepPostFile)
        {
            // Null is refused here because SendWebRequest treats a null post file as a request to
            // use Get.
            if (postFilename == null)
            {
                throw new WfsCommunicateException(new System.ArgumentNullException("postFilename"));
            }

            // The finally block deletes the post file even when the request throws, unless
            // keepPostFile is set.
            try
            {
                SendWebRequest(_postUri, postFilename, responseFilename);
            }
            finally
            {
                //delete file
                if (!keepPostFile)
                {
                    if (File.Exists(postFilename))
                    {
                        File.Delete(postFilename);
                    }
                }
            }
        }

        private void SendWebRequest(Uri uri, string postFilename, string responseFilename)
        {
            try
            {
                //validate URL
                if (null == uri)
                {
                    throw new InvalidOperationException();
                }

                // A null post file selects Get; any other value selects Post with that file as the
                // body.
                if (postFilename == null)
                {
                    CredentialManager.DefaultCredentialManager.Get(_hwndOwner, uri, _requestTimeout, _readWriteTimeout, responseFilename);
                }
                else
                {
					CredentialManager.DefaultCredentialManager.Post(_hwndOwner, uri, _requestTimeout, _readWriteTimeout, postFilename, responseFilename);
				}

				// A server may answer successfully yet put an exception report in the body, so the
				// saved response is checked even without a web error.
				CheckExceptionReport(responseFilename);
			}
			catch (WfsCommunicateException)
			{
                // Exception reports raised above must leave unwrapped so their server text reaches
                // the caller.
                throw;
            }
            catch (WebException wx)
	        {
                // On an HTTP error the body may hold the server's own message, which is preferred
                // over the generic web error text.
                CheckExceptionReport(wx);
		        throw new WfsCommunicateException(wx.Message, wx);
	        }
            catch (OperationCanceledException ox)
            {
                throw new WfsCommunicateException(ox.Message, ox);
            }
            catch (Exception x)
	        {
		        throw new WfsCommunicateException(x);
	        }
        }
                         
        /// <summary>
        /// Checks if webresponse returned a 400 error code.  It then throws a WfsExceptionReportException
        /// </summary>
        /// <param name="ex">Exception object</param>
        /// <exception cref="WfsExceptionReportException"></exception>
        public static void CheckExceptionReport(WebException ex)
        {
            HttpWebResponse response = ex.Response as HttpWebResponse;
            if (response != null)
            {
                // Only 400, 500 and 501 are read as exception reports; other status codes fall
                // through to the caller's generic error.
                switch(response.StatusCode)
                {                    
                    case HttpStatusCode.BadRequest:
                    case HttpStatusCode.InternalServerError:
                    case HttpStatusCode.NotImplemented:
                        try
                        {
                            // The report constructor closes the response stream because true is
                            // passed.
                            WfsExceptionReport exceptionReport = new WfsExceptionReport(response.GetResponseStream(), true);
                            throw new WfsExceptionReportException(exceptionReport.ExceptionText);
                        }
                        catch (WfsExceptionReportException)
                        {
                            throw;
                        }
                        catch (Exception)
                        {
                            //ignore exceptions loading the response as exception text
                            //assume the main exception is the true problem
                        }
                        // Reached only when the body could not be read as a report, leaving the
                        // original web error to be thrown by the caller.
                        break;
                }
            }
        }

        /// <summary>
        /// Checks for an exception report.  Throws if there is one.
        /// </summary>
        /// <param name="fileName">The file name for the response.</param>
        /// <exception cref="WfsExceptionReportException"></exception>
        private static void CheckExceptionReport(string fileName)
        {
            //get the exception report
            //call will throw response exception if there is one
            //the call may or may not throw an exception loading the report
            //ignore any exceptions, including FormatExceptions.
            try
            {
                // Any response that parses as an exception report is always turned into an
                // exception; a normal response fails to parse and is ignored below.
                WfsExceptionReport exceptionReport = new WfsExceptionReport(fileName);
                throw new WfsExceptionReportException(exceptionReport.ExceptionText);
            }
            catch (WfsExceptionReportException)
            {
                throw;
            }
            catch (Exception)
            {
                //ignore exceptions loading the report
                //assume the response is valid
            }
        }
    }
}
