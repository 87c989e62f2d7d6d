using System;
using System.Collections.Generic;
using System.Web;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Base class for requests.
    /// </summary>
    public abstract class WfsRequest : IWfsRequest
    {
        /// <summary>
        /// Exception class for a WfsRequestException
        /// </summary>
        public class WfsRequestException : System.Exception
        {
            /// <summary>
            /// Constructor for WfsRequestException.
            /// </summary>
            /// <param name="msg">message string</param>
            /// <param name="inner">Inner exception</param>
            public WfsRequestException(string msg, System.Exception inner)
                : base(msg, inner)
            {
            }
        }

        #region protected fields
        protected const string _versionKey = "VERSION";
        protected const string _requestKey = "REQUEST";
        protected const string _serviceKey = "SERVICE";
        protected const string _serviceValue = "WFS";
        
        protected readonly KeyValuePair<string, Version> _requestVersion;
        protected readonly KeyValuePair<string, string> _request;
        /// <summary>
        /// SERVICE=WFS is fixed for every request; VERSION and REQUEST are set per instance.
        /// </summary>
        protected readonly KeyValuePair<string, string> _service = new KeyValuePair<string,string>(WfsRequest._serviceKey, WfsRequest._serviceValue);

		protected IntPtr _hwndOwnder;
		protected int _requestTimeout;
		protected int _readWriteTimeout;

		public abstract String GetUrl { get; }
		public abstract string PostUrl { get; }

        protected string _getUrl
        {
            get;
            set;
        }
        protected string _postUrl
        {
            get;
            set;
        }
		#endregion protected fields

		/// <summary>
		/// Constructor for WfsRequest object.  WfsRequest is an abstract class.
		/// </summary>
		/// <param name="value">The name of the Wfs Request i.e. GetFeature</param>
		/// <param name="url">The base url of the wfs capabilities document</param>
		/// <param name="hwndOwner">The window handle of the parent window.</param>
		/// <param name="version">WFS version</param>
		/// <param name="requestTimeout">The time, in milliseconds, to wait until the request to the server times out.</param>
		/// <param name="readWriteTimeout">The time, in milliseconds, between messages to the server until the request times out.</param>
		protected WfsRequest(String value, String url, IntPtr hwndOwner, Version version, int requestTimeout, int readWriteTimeout)
            : this(value, url, url, hwndOwner, version, requestTimeout, readWriteTimeout)
        { }

        /// <summary>
        /// Constructor for WfsRequest object.  WfsRequest is an abstract class.
        /// </summary>
        /// <param name="value">The name of the Wfs Request i.e. GetFeature</param>
        /// <param name="getUrl">The base url of the wfs capabilities document for get requests.</param>
        /// <param name="postUrl">The base url of the wfs capabilities document for post requests.</param>
        /// <param name="hwndOwner">The window handle of the parent window.</param>
        /// <param name="version">WFS version</param>
        /// <param name="requestTimeout">The time, in milliseconds, to wait until the request to the server times out.</param>
        /// <param name="readWriteTimeout">The time, in milliseconds, between messages to the server until the request times out.</param>
        protected WfsRequest(String value, String getUrl, string postUrl, IntPtr hwndOwner, Version version, int requestTimeout, int readWriteTimeout)
        {
            // One or the other, or both must be not null
            if (getUrl == null && postUrl == null)
            {
                throw new ArgumentException(string.Format("Arguments {0} and {1} cannot both be null.", "getUrl", "postUrl"));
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

            _getUrl = getUrl;
            _postUrl = postUrl;
            _hwndOwnder = hwndOwner;
            _requestTimeout = requestTimeout;
            _readWriteTimeout = readWriteTimeout;
            _requestVersion = new KeyValuePair<string, Version>(WfsRequest._versionKey, version);
            _request = new KeyValuePair<string, string>(WfsRequest._requestKey, value);
        }

        /// <summary>
        /// WfsCommunicate object.
        /// </summary>
        public WfsCommunicate WfsCommunicate
        {
            get
            {
                // A new communicator is built on every access using the subclass addresses, so its
                // constructor checks run each time.
                return new WfsCommunicate(GetUrl, PostUrl, _hwndOwnder, _requestTimeout, _readWriteTimeout);
            }
        }

		/// <summary>
		/// Called to remove any query string params.  A Url must be in the format http://host/WebService?
		/// WebService must have a trailing "?".  This function is called by the URL properties
		/// to remove the query string,  clean up the existing ?, and add the missing ? to the url.
		/// </summary>
		/// <param name="url">The string url.</param>
        /// <param name="additionalParametersToRemove">Collection of additional parameters names to remove</param>
		/// <returns>A cleaned up url.</returns>
        protected virtual string CleanUrl(string url, IEnumerable<String> additionalParametersToRemove = null)
        {
            try
            {
                //get the query string from the Uri
                string queryStr = new Uri(url).Query;

                //some url's may not have a query string at all
                //So we should just add the ? and return as is.
                if (string.IsNullOrEmpty(queryStr))
                {
                    url += "?";
                }
                else
                {
                    //find the string in the original url.  
                    //the url may have upper case letters that .NET uri has lowered cased
                    int idx = url.IndexOf(queryStr, StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        //remove the query string part from the url
                        url = url.Remove(idx);
                    }

                    //get the queries from NameValueCollection. 
                    System.Collections.Specialized.NameValueCollection queryCollection = System.Web.HttpUtility.ParseQueryString(queryStr);

                    //remove VERSION, SERVICE, and REQUEST queries.
                    queryCollection.Remove(_versionKey);
                    // Key removal ignores case, so "version" or "Service" in the address is
                    // removed as well.
                    queryCollection.Remove(_serviceKey);
                    queryCollection.Remove(_requestKey);

                    // remove additional parameters
                    if (additionalParametersToRemove != null)
                    {
                        foreach (string param in additionalParametersToRemove)
                        {
                            queryCollection.Remove(param);
                        }
                    }

                    // pass additional unparsed query parameters from original URI to subsequent WFS requests
                    url += "?" + queryCollection.ToString();
                }
            }
            catch (UriFormatException x)
            {
                throw new WfsRequestException(x.Message, x);
            }

            return url;
        }
    }
}
