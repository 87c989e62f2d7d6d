/*
 * JSON request factory aimed at the admin URI, authenticated with an admin access token through
 * LiApiAdminTokenAuthenticationHandler.
 */
using System.Runtime.Serialization.Json;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.RensaVio
{
    public class LiApiAdminRequestFactory : JsonRequestFactory
    {
        public LiApiAdminRequestFactory(object jsonObj) : base(LiApiUris.AdminUri, jsonObj, new LiApiAdminTokenAuthenticationHandler())
        {}
    }
}
