/*
 * Builds the token-endpoint request that asks for a client-credentials access token, and reads the
 * token from the JSON reply. The public constructor takes an authentication handler that sets the
 * request's authorization. The internal constructor takes a raw credential, which is applied as
 * Basic auth through LiApiAuthenticationHandler.SetLiApiAuthentication. GetAccessToken passes a
 * new factory to the default credential manager's MakeRequest, deserializes the response into
 * AdmAccessToken and returns its access_token. Any failure along that path is rewrapped as
 * LiApiException.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace TeltaTro.MelsaNex.RensaVio
{
    public class AuthTokenRequestFactory : micm.IHttpRequestFactory
    {
        public Stream PostStream
        {
            // A new MemoryStream is returned on every get, holding the form body encoded with
            // StreamEncoding (ISO-8859-1).
            get { return new MemoryStream(StreamEncoding.GetBytes("grant_type=client_credentials")); }
        }

        public Encoding StreamEncoding
        {
            get { return Encoding.GetEncoding("iso-8859-1"); }
        }

        public micm.IAuthenticationHandler AuthenticationHandler { get; }
        private LiApiNetworkCredential _credential { get; }

        public AuthTokenRequestFactory(micm.IAuthenticationHandler authenticationHandler)
        {
            AuthenticationHandler = authenticationHandler;
        }

        internal AuthTokenRequestFactory(LiApiNetworkCredential credential)
        {
            _credential = credential;
        }

        public HttpWebRequest CreateHttpWebRequest()
        {
            var request = WebRequest.CreateHttp(LiApiUris.TokenUri);
            request.ContentType = "application/x-www-form-urlencoded";
            var content =
                Encoding.GetEncoding("iso-8859-1").GetBytes("grant_type=client_credentials");

            // The length comes from the same string and encoding that PostStream uses. If the body
            // text or encoding changes in one place, it must change in both, or the declared
            // length will not match the body.
            request.ContentLength = content.Length;
            // Each constructor sets only one of AuthenticationHandler and _credential, so one of
            // these two steps normally does nothing.
            AuthenticationHandler?.SetAuthentication(request);
            if (_credential != null)
            {
                LiApiAuthenticationHandler.SetLiApiAuthentication(request, _credential);
            }
            return request;
        }

        internal static string GetAccessToken(IntPtr parentWindow, micm.IAuthenticationHandler authenticationHandler)
        {
            try
            {
                using (var webResponse = micm.CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow,
                    new AuthTokenRequestFactory(authenticationHandler), true))
                {
                    var token = micm.JsonRequestFactory.GetJsonResponse<AdmAccessToken>(webResponse);
                    // A reply with no parsable body or no access_token yields null rather than an
                    // exception.
                    return token?.access_token;
                }
            }
            catch (Exception exception)
            {
                // Every exception, including a WebException for a rejected request, is wrapped.
                // The wrapper takes the inner message and, for a WebException, its HTTP response.
                throw new LiApiException(exception);
            }
            
        }

        /// <summary>
        /// Data contract for the token reply; GetAccessToken reads only access_token from it.
        /// </summary>
        [DataContract]
        private class AdmAccessToken
        {
            // ReSharper disable once InconsistentNaming
            [DataMember]
            public string access_token { get; set; }
            [DataMember]
            public string tokenType { get; set; }
            [DataMember]
            public string issuedAt { get; set; }
            [DataMember]
            public string expiresIn { get; set; }
            [DataMember]
            public string clientID { get; set; }
            [DataMember]
            public string org { get; set; }
        }       

    }
}
