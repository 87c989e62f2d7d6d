/*
 * Declares a factory that builds an HttpWebRequest and supplies a post body stream, its text
 * encoding and an authentication handler.
 */
using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MelsaNex.micm
{
    public interface IHttpRequestFactory
    {
    #region Properties
        Stream PostStream { get; }

        Encoding StreamEncoding { get; }

        IAuthenticationHandler AuthenticationHandler { get; }
        #endregion

        #region Methods
        HttpWebRequest CreateHttpWebRequest();
        #endregion
    }
}
