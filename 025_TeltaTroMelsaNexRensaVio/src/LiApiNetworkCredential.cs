using System.Net;
#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Provide credentials for passwordbased authentication schemes such as basic, digest, NTLM, and Kerberos authentication.
    /// </summary>
    public class LiApiNetworkCredential : NetworkCredential
    {
        /// <summary>
        /// The name associated with the credentials.
        /// </summary>
        public string ApiKey
        {
            // ApiKey is an alias for NetworkCredential.UserName. Setting either one changes both.
            get { return UserName; }
            set { UserName = value; }
        }

        /// <summary>
        /// The password associated with the credentials.
        /// </summary>
        public string Secret
        {
            // Secret is an alias for NetworkCredential.Password. Both share the same storage.
            get { return Password; }
            set { Password = value; }
        }

        /// <summary>
        /// Initializes a new instance of the LiApiNetworkCredential class.
        /// </summary>
        /// <param name="apikey">The name associated with the credentials.</param>
        /// <param name="secret">The password associated with the credentials.</param>
        public LiApiNetworkCredential(string apikey = null, string secret = null) : base(apikey, secret)
        {
        }
    }
}
