/*
 * Base for WFS requests: it keeps the SERVICE, REQUEST and VERSION query pairs plus the GET and
 * POST URLs, and subclasses build their own GET URL from them. The constructor requires at least
 * one URL, rewrites a "?UDUB" marker into a "?DATASOURCE=" query, and derives a working URL.
 * CleanUrl and RemoveValue strip named keys from a query string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    public abstract class WfsRequest
    {
        #region Constants
        protected const string _serviceKey = "SERVICE";
        protected const string _serviceValue = "WFS";
        protected const string _requestKey = "REQUEST";
        protected const string _versionKey = "VERSION";
        #endregion

        #region Fields
        protected readonly KeyValuePair<string, string> _service = new KeyValuePair<string, string>(_serviceKey, _serviceValue);
        protected readonly KeyValuePair<string, string> _request;
        protected readonly KeyValuePair<string, string> _version;

        protected readonly string _url;
        protected readonly string _postUrl;
        protected readonly string _getUrl;
        #endregion

        #region WfsRequestExceptions
        [Serializable]
        public class WfsRequestException : Exception
        {
            public WfsRequestException(string message) : base(message)
            {
            }
            public WfsRequestException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }

        #endregion

        #region Constructors

        public WfsRequest(
            string request,
            string getUrl, string postUrl, IntPtr hwndOwner, Version version, int requestTimeout, int readWriteTimeout)
        {

            if (string.IsNullOrWhiteSpace(getUrl) && string.IsNullOrWhiteSpace(postUrl))
            {
                throw new WfsRequestException("TeltaTro.WfsRequest.UrlNullOrEmpty");
            }

            const string serverSubstrD = "?DATASOURCE=";
            const string serverSubstrU = "?UDUB";

            // Enable localhost as a UDUB service
            if (null != getUrl)
            {
                var i = getUrl.IndexOf(serverSubstrU, StringComparison.OrdinalIgnoreCase);
                if (i > 0)
                {
                    getUrl = getUrl.Replace(serverSubstrU, "");
                    getUrl += serverSubstrD;
                }
            }
            // The POST URL is parsed as a Uri first, so a relative or malformed POST URL throws
            // UriFormatException.
            if (null != postUrl && null != new Uri(postUrl).Query)
            {
                var i = postUrl.IndexOf(serverSubstrU, StringComparison.OrdinalIgnoreCase);
                if (i > 0)
                {
                    postUrl = postUrl.Replace(serverSubstrU, "");
                    postUrl += serverSubstrD;
                }
            }

            _getUrl = getUrl;
            _postUrl = postUrl;

            _request = new KeyValuePair<string, string>(_requestKey, request);

            // The version is written with three components; a null version leaves both key and
            // value null.
            _version = (null != version)
                ? new KeyValuePair<string, string>(_versionKey, version.ToString(3))
                : new KeyValuePair<string, string>(null, null);

            // With a version, the URL is taken as given; without one, any VERSION= entry is
            // removed. PostUrl here is the virtual property, so a subclass override is used.
            _url = _version.Value != null ? _getUrl ?? _postUrl : CleanUrl(_getUrl ?? PostUrl, new List<string>() { _versionKey });
        }
        #endregion

        #region Utility Methods

        protected static string CleanUrl(string url, IEnumerable<string> keys)
        {
            // For each key, only the first case-insensitive occurrence of key= is removed; a key
            // that is absent leaves the URL untouched.
            return keys.Aggregate(url, (current, key) => current.IndexOf(key + "=", StringComparison.OrdinalIgnoreCase) != -1
                ? RemoveValue(key + "=", current)
                : current);
        }

        private static string RemoveValue(string keyToRemove, string url)
        {
            bool hasParams = url.Contains('=');
            if (hasParams == false)
                return url;
            int substringIndex1 = url.IndexOf(keyToRemove, StringComparison.OrdinalIgnoreCase);
            // Position of the & that ends the target pair, searched for after the key name.
            int substringIndex = url.IndexOf("&", substringIndex1 + keyToRemove.Length, StringComparison.Ordinal);
            char nextChar;
            // With a following pair, the key, its value and the & are removed, so
            // "svc?VERSION=1&A=2" becomes "svc?A=2".
            if (substringIndex != -1)
            {
                // There is another key=value pair after our target
                url = url.Remove(substringIndex1, (substringIndex - substringIndex1) + 1);
            }
            else
            {
                // Key=value pair appears at end of url, check if any other key=value pairs precede it
                nextChar = url[substringIndex1 - 1];
                // A last pair after & is cut along with its &, so "svc?A=2&VERSION=1" becomes
                // "svc?A=2". A sole pair after ? leaves the ?, so "svc?VERSION=1" becomes "svc?".
                if (nextChar == '&')
                    url = url.Substring(0, substringIndex1 - 1);
                else if (nextChar == '?')
                    url = url.Remove(substringIndex1, (url.Length - substringIndex1));
            }
            return url;
        }
        #endregion

        #region IWfsRequest Members
        public virtual string GetUrl
        {
            get
            {
                // A request with only a POST URL cannot produce a GET URL and throws
                // ApplicationException.
                if (string.IsNullOrWhiteSpace(_getUrl))
                    throw new ApplicationException();

                // No & is added when the URL already ends in ?, and the pairs are formatted with
                // the invariant culture.
                string serverChar = '?' == _getUrl.ElementAt(_getUrl.Length - 1) ? "" : "&";

                return string.Format(CultureInfo.InvariantCulture,
                    "{0}{1}{2}&{3}&{4}",
                    _getUrl, serverChar,
                    _service.ToKeyValueString(), _request.ToKeyValueString(), _version.ToKeyValueString());
            }
        }
        /// <summary>
        /// Returns the rewritten POST URL, which may be null.
        /// </summary>
        public virtual string PostUrl => _postUrl;
        #endregion
    }
}
