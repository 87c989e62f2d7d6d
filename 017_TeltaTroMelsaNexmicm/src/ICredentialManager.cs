/*
 * Declares a manager that holds a credential cache and proxy, authenticates against a URI and
 * issues HTTP requests. Requests are built from a URI with request and read timeouts and an
 * optional post file name, or from a request factory. Get and Post take a response file name.
 */
using System;
using System.Net;

namespace TeltaTro.MelsaNex.micm
{
    public interface ICredentialManager
    {

        CredentialCache Credentials { get; }
        IWebProxy Proxy { get; set; }

        void Authenticate(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, bool handleCredentialExceptions = true, IAuthenticationHandler authenticationHandler=null);

        HttpWebResponse MakeRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, bool handleCredentialExceptions = true);
        HttpWebResponse MakeRequest(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string postFilename, bool handleCredentialExceptions = true);

        HttpWebResponse MakeRequest(IntPtr parentWindow, IHttpRequestFactory webRequestFactory, bool handleCredentialExceptions = true);

        void Get(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string responseFilename);
        void Post(IntPtr parentWindow, Uri uri, int requestTimeout, int readTimeout, string postFilename, string responseFilename);
    }

}
