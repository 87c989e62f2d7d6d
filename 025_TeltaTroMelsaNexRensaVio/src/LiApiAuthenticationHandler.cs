/*
 * Base for handlers that add Basic authorization built from a credential each subclass supplies.
 * Subclasses supply _credential, AuthType and GetCredentials. Static helpers fetch a user or admin
 * access token through AuthTokenRequestFactory, each with a new handler instance.
 * ValidateCredentials checks a raw credential by requesting a token with it directly.
 */
using System;
using System.Net;
using System.Text;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio
{
    public abstract class LiApiAuthenticationHandler : micm.IAuthenticationHandler
    {
        public static string GetAccessToken(IntPtr parentWindow)
        {
            return AuthTokenRequestFactory.GetAccessToken(parentWindow, new LiApiUserAuthenticationHandler());
        }

        public static string GetAdminAccessToken(IntPtr parentWindow)
        {
            return AuthTokenRequestFactory.GetAccessToken(parentWindow, new LiApiAdminAuthenticationHandler());
        }

        public static bool ValidateCredentials(LiApiNetworkCredential credential)
        {
            var success = false;
            try
            {
                // The response is disposed at once; only whether the token request succeeds
                // matters. A 401 leaves success false, and any other failure throws
                // LiApiException.
                CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero,
                    new AuthTokenRequestFactory(credential), true).Dispose();
                success = true;
            }
            catch (WebException webException)
                when (webException.Response is HttpWebResponse && HttpStatusCode.Unauthorized ==
                      ((HttpWebResponse)webException.Response).StatusCode)
            {
                // An unauthorized error indicates credentials are not good
            }
            catch (Exception exception)
            {
                throw new LiApiException(exception);
            }
            return success;
        }

        /// <summary>
        /// Builds the header from "key:secret" in UTF-8 and Base64. Key "k" and secret "s" give
        /// "k:s", so the header is "Basic azpz". A null credential yields the encoding of ":".
        /// </summary>
        internal static void SetLiApiAuthentication(HttpWebRequest request, LiApiNetworkCredential credential)
        {
            // "On-Behalf" authentication uses Basic.
            request.Headers.Add(HttpRequestHeader.Authorization,
                "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credential?.ApiKey + ":" + credential?.Secret)));
            // A new GUID is generated on every call, so each request carries its own transaction
            // id.
            request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
        }

        public virtual void SetAuthentication(HttpWebRequest request)
        {
            SetLiApiAuthentication(request, _credential);
        }

        public abstract AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials);

        //use this to determine whether the token must be renewed
        public abstract string AuthType { get; }
        protected abstract LiApiNetworkCredential _credential { get; }
    }
}
