/*
 * Declares the result codes of a credential prompt and the contract for a handler that obtains
 * credentials and applies its scheme to a request.
 */
using System;
using System.Net;

namespace TeltaTro.MelsaNex.micm
{
    public enum AuthenticationReturnCode
    {
        NoError = 0,
        Cancelled = 1,
        OtherError = 2,
        Abort = 3,
        FailedToRetrieve = 4,
        /// <summary>
        /// These three names alias NoError and Cancelled, so they compare equal to them.
        /// </summary>
        Success = NoError,
        UserCancelled = Cancelled,
        UserCancelledOperation = Cancelled
    }

    public interface IAuthenticationHandler
    {
        AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials);
        string AuthType { get; }
        void SetAuthentication(HttpWebRequest request);
    }

}
