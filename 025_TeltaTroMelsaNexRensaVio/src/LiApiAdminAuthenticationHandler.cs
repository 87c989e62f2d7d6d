/*
 * Supplies the admin credential that is used as Basic auth on token requests. The key and secret
 * come from the "AdminApiKey" and "AdminSecret" app settings; when no key is configured, it falls
 * back to LiApiAdminInfo's AdminCredential. Interactive credential prompting always aborts.
 */
using System;
using System.Configuration;
using System.Net;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio
{
    public class LiApiAdminAuthenticationHandler : LiApiAuthenticationHandler
    {
        static readonly string _adminApiKey = ConfigurationManager.AppSettings["AdminApiKey"];
        static readonly string _adminSecret = ConfigurationManager.AppSettings["AdminSecret"];

        public static ILiApiAdminInfo LiApiAdminInfo;

        public override AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
        {
            return AuthenticationReturnCode.Abort;
        }

        //use this to determine whether the token must be renewed
        public override string AuthType => "LiApiAdmin";

        /// <summary>
        /// Evaluated once per instance, when it is constructed. Without the config key,
        /// LiApiAdminInfo must be assigned before the handler is created; otherwise the credential
        /// is null and the Basic header becomes ":" encoded.
        /// </summary>
        protected override LiApiNetworkCredential _credential { get; }= _adminApiKey == null ? LiApiAdminInfo?.AdminCredential : new LiApiNetworkCredential(_adminApiKey, _adminSecret);
    }
}
