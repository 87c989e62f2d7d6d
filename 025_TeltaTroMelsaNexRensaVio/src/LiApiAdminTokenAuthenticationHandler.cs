/*
 * Token handler that obtains its access token with the admin credential through
 * GetAdminAccessToken, and reports a distinct AuthType.
 */
using System;

namespace TeltaTro.MelsaNex.RensaVio
{
    public class LiApiAdminTokenAuthenticationHandler : LiApiTokenAuthenticationHandler
    {             
        protected override string GetAccessToken(IntPtr parentWindow)
        {
            return LiApiAuthenticationHandler.GetAdminAccessToken(parentWindow);
        }

        public override string AuthType => "LiApiAdminToken";
    }
}
