using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using TeltaTro.MelsaNex.micm.Properties;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// Class responsible for making Http Web Requests
    /// </summary>
    public partial class CredentialManager : ICredentialManager
    {
        private bool _cryptUi;
        private static readonly ArrayList _certificateCache = new ArrayList();

        public static ICredentialManager DefaultCredentialManager { get; } = new CredentialManager();

        /// <summary>
        /// Gets or sets the default web proxy
        /// </summary>
        public IWebProxy Proxy
        {
            get => WebRequest.DefaultWebProxy;
            set
            {
                WebRequest.DefaultWebProxy = value;
                // If there is no default proxy, for some reason ".Credentials" will throw an exception.
                if (WebRequest.DefaultWebProxy != null)
                    WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            }
        }

        /// <summary>
        /// Gets the host's credential cache
        /// </summary>
        public CredentialCache Credentials { get; } = new CredentialCache();

        /// <summary>
        /// Initialises an instance of CredentialManager
        /// </summary>
        public CredentialManager()
        {
            InitializeCertificateValidationCallback();
        }

        /// <summary>
        /// Sends a GET request to the host
        /// </summary>
        /// <param name="parentWindow">Parent Window that will show any authentication popup dialogs</param>
        /// <param name="uri">The URI to which the GET request will be sent</param>
        /// <param name="requestTimeout">Timeout in seconds for the request to the server to complete</param>
        /// <param name="readTimeout">Timeout in seconds for the response from the server to complete - messages expected to be large, to allow timeout to be set higher than 100 seconds (default max for HttpWebRequest)</param>
        /// <param name="responseFilename">The file that will be used to contain the response</param>
        public virtual void Get(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string responseFilename)
        {
            SendWebRequest(parentWindow, uri, requestTimeout, readTimeout, null, responseFilename);
        }

        /// <summary>
        /// Sends a POST XML request to the host
        /// </summary>
        /// <param name="parentWindow">Parent Window that will show any authentication popup dialogs</param>
        /// <param name="uri">The URI to which the POST request will be sent</param>
        /// <param name="requestTimeout">Timeout in seconds for the request to the server to complete</param>
        /// <param name="readTimeout">Timeout in seconds for the response from the server to complete - messages expected to be large, to allow timeout to be set higher than 100 seconds (default max for HttpWebRequest)</param>
        /// <param name="postFilename">The file that contains the request that will be posted to the host</param>
        /// <param name="responseFilename">The file that will be used to contain the response</param>
        public virtual void Post(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string postFilename, string responseFilename)
        {
            if (postFilename == null)
                throw new ArgumentNullException(nameof(postFilename));

            SendWebRequest(parentWindow, uri, requestTimeout, readTimeout, postFilename, responseFilename);
        }

        /// <summary>
        /// Calls request that can prompt for user authentication but does not return web response.
        /// </summary>
        public void Authenticate(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, bool handleCredentialExceptions = true,
            IAuthenticationHandler authenticationHandler = null)
        {
            var requestFactory = new GenericRequestFactory(uri, requestTimeout, readTimeout,
                authenticationHandler ?? new BasicAuthenticationHandler(uri));

            MakeRequest(parentWindow, requestFactory, handleCredentialExceptions)?.Dispose();
        }

        /// <summary>
        /// Sends an HttpWebRequest to host depending on properties set in WebRequestFactory
        /// </summary>
        public HttpWebResponse MakeRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, bool handleCredentialExceptions = true)
        {
            return MakeRequest(parentWindow, uri, requestTimeout, readTimeout, (string)null, handleCredentialExceptions);
        }

        public HttpWebResponse MakeRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string postFilename, bool handleCredentialExceptions = true)
        {
            var requestFactory = new GenericRequestFactory(uri, postFilename, requestTimeout, readTimeout);
            return MakeRequest(parentWindow, requestFactory, handleCredentialExceptions);
        }

        public HttpWebResponse MakeRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, byte[] postData, bool handleCredentialExceptions = true)
        {
            var requestFactory = new GenericRequestFactory(uri, postData, requestTimeout, readTimeout);
            return MakeRequest(parentWindow, requestFactory, handleCredentialExceptions);
        }

        /// <summary>
        /// Sends the factory's request; on 401/407 asks for credentials, keeps them in Credentials and sends it again
        /// </summary>
        public HttpWebResponse MakeRequest(IntPtr parentWindow, IHttpRequestFactory webRequestFactory, bool handleCredentialExceptions = true)
        {
            _cryptUi = handleCredentialExceptions;
            while (true)
            {
                var webRequest = webRequestFactory.CreateHttpWebRequest();
                webRequest.Credentials = Credentials;
                var postStream = webRequestFactory.PostStream;
                try
                {
                    if (postStream != null)
                        SendData(webRequest, postStream, webRequestFactory.StreamEncoding);
                    return (HttpWebResponse)webRequest.GetResponse();
                }
                catch (WebException ex) when (handleCredentialExceptions)
                {
                    HandleWebException(parentWindow, webRequest, ex, null, webRequestFactory.AuthenticationHandler)?.Dispose();
                }
            }
        }

        private HttpWebResponse HandleWebException(IntPtr parentWindow, HttpWebRequest webRequest, WebException ex, HttpWebResponse webResponse, IAuthenticationHandler authenticationHandler)
        {
            if (WebExceptionStatus.ProtocolError == ex.Status)
            {
                webResponse = ex.Response as HttpWebResponse;
                if (webResponse != null)
                {
                    var uri = new Uri(webRequest.RequestUri.Scheme + "://" + webRequest.RequestUri.Authority);

                    switch (webResponse.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            if (authenticationHandler == null)
                                throw ex;

                            var credentials = Credentials.GetCredential(uri, authenticationHandler.AuthType);
                            var result = authenticationHandler.GetCredentials(parentWindow, ref credentials);
                            Credentials.Remove(uri, authenticationHandler.AuthType);

                            switch (result)
                            {
                                case AuthenticationReturnCode.NoError:
                                    Credentials.Add(uri, authenticationHandler.AuthType, credentials);
                                    break;
                                case AuthenticationReturnCode.Cancelled:
                                    throw new OperationCanceledException();
                                default:
                                    throw ex;
                            }
                            break;
                        case HttpStatusCode.ProxyAuthenticationRequired:
                            var proxyCredentials = Proxy.Credentials as NetworkCredential;
                            switch (GetProxyCredentials(Proxy, parentWindow, webRequest.RequestUri, ref proxyCredentials))
                            {
                                case AuthenticationReturnCode.NoError:
                                    Proxy.Credentials = proxyCredentials;
                                    break;
                                case AuthenticationReturnCode.Cancelled:
                                    throw new OperationCanceledException();
                                default:
                                    throw ex;
                            }
                            break;
                        default:
                            throw ex;
                    }
                }
                else
                    throw ex;
            }
            else if (WebExceptionStatus.SecureChannelFailure == ex.Status)
            {
                const SecurityProtocolType tlsProtocols = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                if (tlsProtocols != ServicePointManager.SecurityProtocol)
                    ServicePointManager.SecurityProtocol = tlsProtocols;  // SSL issues can be fixed by enabling all TLS versions
                else
                    throw ex;
            }
            else
                throw ex;

            return webResponse;
        }

        /// <summary>
        /// Sends data to the host as an HttpWebRequest.  Can be GET or POST.
        /// </summary>
        /// <param name="uri">Host</param>
        /// <param name="requestTimeout">Timeout in seconds for the request to the server to complete</param>
        /// <param name="readTimeout">Timeout in seconds for the response from the server to complete - messages expected to be large, to allow timeout to be set higher than 100 seconds (default max for HttpWebRequest)</param>
        protected void SendWebRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string postFilename, string responseFilename)
        {
            if (0 == parentWindow.ToInt32())
                throw new ArgumentException(nameof(parentWindow));

            if (null == uri)
                throw new ArgumentNullException(nameof(uri));

            if (responseFilename == null)
                throw new ArgumentNullException(nameof(responseFilename));

            using (var webResponse = MakeRequest(parentWindow, uri, requestTimeout, readTimeout, postFilename, true))
            using (var stream = webResponse.GetResponseStream())
            {
                if (stream == null)
                    throw new WebException();

                using (var fileStream = File.Create(responseFilename))
                {
                    stream.CopyTo(fileStream);
                }
            }

        }

        private static void SendData(HttpWebRequest webRequest, Stream postStream, Encoding encoding)
        {
            if (String.Compare(webRequest.Method, "GET", StringComparison.InvariantCultureIgnoreCase) == 0)
                webRequest.Method = "POST";

            // 100-continue would send the headers and the body in separate steps, so avoid it
            webRequest.ServicePoint.Expect100Continue = false;

            using (BinaryReader br = new BinaryReader(postStream, encoding))
            {
                byte[] buffer = new byte[256];
                int readBytes;
                long lengthToSend = postStream.Length;

                if ((readBytes = br.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Check for preamble and remove
                    var bufferToPreambleLength = buffer.Length;
                    buffer = RemoveBom(buffer, encoding);

                    if (buffer.Length != bufferToPreambleLength)
                    {
                        readBytes -= encoding.GetPreamble().Length;
                        lengthToSend -= encoding.GetPreamble().Length;
                    }
                }

                webRequest.ContentLength = lengthToSend;

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    if (readBytes > 0)
                    {
                        requestStream.Write(buffer, 0, readBytes);

                        while ((readBytes = br.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            requestStream.Write(buffer, 0, readBytes);
                        }
                    }
                }
            }
        }

        private static byte[] RemoveBom(byte[] bytes, Encoding encoding)
        {
            var preamble = encoding.GetPreamble();
            var bytesToCompare = new byte[preamble.Length];
            Array.Copy(bytes, bytesToCompare, preamble.Length);

            if (preamble.SequenceEqual(bytesToCompare))
                return bytes.Skip(preamble.Length).ToArray();

            return bytes;
        }

        /// <summary>
        /// Gets proxy credentials using basic authentication
        /// </summary>
        /// <param name="proxy">Proxy that is in use</param>
        /// <param name="parentWindow">Parent Window that will show any authentication popup dialogs</param>
        /// <param name="uri">Resource URI</param>
        /// <param name="credentials">User credentials</param>
        protected static AuthenticationReturnCode GetProxyCredentials(IWebProxy proxy, IntPtr parentWindow, Uri uri, ref NetworkCredential credentials)
        {
            return new BasicAuthenticationHandler(proxy.GetProxy(uri)).GetCredentials(parentWindow, ref credentials);
        }

        private static bool SecurityAlertDialog(Uri uri, X509Certificate certificate, string message)
        {
            return SecurityAlert.ShowDialog(uri, certificate, message);
        }

        private static void ValidateChain(Uri uri, X509Certificate certificate, X509Chain chain)
        {
            foreach (var chainStatus in chain.ChainStatus.Where(chainStatus => !SecurityAlertDialog(uri, certificate, chainStatus.StatusInformation)))
            {
                throw new WebException(chainStatus.StatusInformation, WebExceptionStatus.TrustFailure);
            }
        }

        private static void CheckSslPolicyErrors(Uri uri, X509Certificate certificate, SslPolicyErrors policyErrors)
        {
            if (0 != (policyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) &&
                !SecurityAlertDialog(uri, certificate, Resources.SSL_Certificate_Name_Mismatch))
            {
                throw new WebException(Resources.SSL_Certificate_Name_Mismatch, WebExceptionStatus.TrustFailure);
            }

            if (0 != (policyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) &&
                !SecurityAlertDialog(uri, certificate, Resources.SSL_Remote_Certificate_Not_Available))
            {
                throw new WebException(Resources.SSL_Remote_Certificate_Not_Available, WebExceptionStatus.TrustFailure);
            }
        }

        private bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            var result = policyErrors == SslPolicyErrors.None;
            var hash = certificate.GetCertHashString();

            if (hash != null)
            {
                result = result || _certificateCache.Contains(hash);
                if (!result && _cryptUi)
                {
                    try
                    {
                        if (sender is WebRequest request)
                        {
                            ValidateChain(request.RequestUri, certificate, chain);
                            CheckSslPolicyErrors(request.RequestUri, certificate, policyErrors);
                            hash = certificate.GetCertHashString();

                            if (hash != null)
                            {
                                _certificateCache.Add(hash);
                                result = true;
                            }
                        }
                    }
                    catch (WebException)
                    {
                        // invalid certificate
                    }
                }
            }

            return result;
        }

        protected void InitializeCertificateValidationCallback()
        {
            if (ServicePointManager.ServerCertificateValidationCallback == null)
            {
                ServicePointManager.ServerCertificateValidationCallback += ValidateRemoteCertificate;
            }
        }
    }
}
