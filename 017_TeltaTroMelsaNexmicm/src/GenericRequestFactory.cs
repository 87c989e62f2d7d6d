/*
 * Builds a new HttpWebRequest for each send, with optional timeouts and an XML body taken from a
 * byte array or a file. CredentialManager's MakeRequest calls CreateHttpWebRequest and PostStream
 * once per attempt, so a retry after a credential prompt rebuilds both from the stored fields.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// Creates a HttpWebRequest depending on the parameters passed to the class
    /// </summary>
    public class GenericRequestFactory : IHttpRequestFactory
    {
        private readonly Uri _uri;
        private readonly int? _requestTimeout;
        private readonly int? _readTimeout;
        private readonly byte[] _bytes;
        private readonly string _postFile;

        /// <summary>
        /// Opens a new stream on every get, because SendData disposes the stream after writing and
        /// a retry must read the body again. Bytes win over the file; with neither, there is no
        /// body.
        /// </summary>
        public Stream PostStream
        {
            get
            {
                if (_bytes != null)
                    return new MemoryStream(_bytes);
                if (_postFile != null)
                    return new FileStream(_postFile, FileMode.Open, FileAccess.Read, FileShare.Read);

                return null;
            }
        }

        public Encoding StreamEncoding { get; set; }
        public IAuthenticationHandler AuthenticationHandler { get; }

        public GenericRequestFactory(Uri uri, int? requestTimeout, int? readTimeout, IAuthenticationHandler authenticationHandler = null)
        {
            _uri = uri;
            // A null handler is replaced by a Basic handler for the same URI, so every factory of
            // this class has a handler.
            AuthenticationHandler = authenticationHandler ?? new BasicAuthenticationHandler(uri);
            _requestTimeout = requestTimeout;
            _readTimeout = readTimeout;
            StreamEncoding = Encoding.UTF8;
        }

        public GenericRequestFactory(Uri uri, IAuthenticationHandler authenticationHandler = null)
            : this(uri, null, null, authenticationHandler)
        {
        }

        internal GenericRequestFactory(Uri uri, string postFile, int? requestTimeout, int? readTimeout)
            : this(uri, requestTimeout, readTimeout)
        {
            _postFile = postFile;
        }

        internal GenericRequestFactory(Uri uri, byte[] bytes, int? requestTimeout, int? readTimeout)
            : this(uri, requestTimeout, readTimeout)
        {
            _bytes = bytes;
        }

        public HttpWebRequest CreateHttpWebRequest()
        {
            // Create a Web request using this resource URI
            var webRequest = WebRequest.CreateHttp(_uri);

            // Seconds become milliseconds: 30 gives 30000. A null timeout keeps the HttpWebRequest
            // default.
            if (null != _requestTimeout)
                webRequest.Timeout = _requestTimeout.Value * 1000;

            if (_readTimeout != null)
                webRequest.ReadWriteTimeout = _readTimeout.Value * 1000;

            if (_bytes != null || _postFile != null)
            {
                webRequest.ContentType = "text/xml";
                // SendData later overwrites this with the stream length minus any byte order mark
                // it strips.
                webRequest.ContentLength = _bytes != null ? _bytes.Length : new FileInfo(_postFile).Length;
            }

            AuthenticationHandler?.SetAuthentication(webRequest);

            return webRequest;
        }
    }
}
