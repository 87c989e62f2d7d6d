using System.Net;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// A credential obtained through OAuth 2 sign-in, as the host hands it to the application
    /// (InteropWebServices.LiApiPreferences.ResetCachedOktaTokensCredentials).
    /// </summary>
    public class Oauth2NetworkCredential : NetworkCredential
    {
    }
}
