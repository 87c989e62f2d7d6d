/*
 * Checks CredentialManager against local listeners: Post and Get write the server's answer to a
 * file, and a 401 Basic challenge is answered once by a counting prompt whose credentials are then
 * stored and reused. Cancelled or aborted prompts and server errors surface as exceptions, and a
 * raw TCP proxy refusing CONNECT ends the request without a retry. Each test builds its own
 * CredentialManager, and the proxy test puts the Proxy value back in a finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TeltaTro.MelsaNex.micm;
using Xunit;

namespace Tests.Micm
{
    public class CredentialManagerTests
    {
        /// <summary>
        /// A non-zero parent handle: the Get call with IntPtr.Zero is expected to throw
        /// ArgumentException, so every real call passes this value.
        /// </summary>
        static readonly IntPtr Window = new IntPtr(1);

        // Stands for the credential prompt: answers with a fixed result, cancels any second prompt, counts the calls.
        class Prompt : IAuthenticationHandler
        {
            readonly AuthenticationReturnCode _result;
            public int Calls;
            public Prompt(AuthenticationReturnCode result) { _result = result; }
            public string AuthType => "Basic";
            public void SetAuthentication(HttpWebRequest request) { }
            public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
            {
                Calls++;
                // The credentials are filled in whatever the result, and they are the pair
                // BasicAuthServer accepts, so a prompt reporting Success lets the retried request
                // through.
                credentials = new NetworkCredential("ann", "secret");
                return Calls == 1 ? _result : AuthenticationReturnCode.Cancelled;
            }
        }

        /// <summary>
        /// Builds the header value as "Basic " followed by the Base64 of the UTF-8 bytes of
        /// "user:password", which is the form the server compares against.
        /// </summary>
        static string Basic(string user, string password) => "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));

        /// <summary>
        /// Answers "&lt;ok/&gt;" only when the Authorization header matches Basic("ann", "secret")
        /// exactly; any other request gets a 401 with a Basic challenge and an empty body.
        /// </summary>
        static LocalServer BasicAuthServer() => new LocalServer((request, response) =>
        {
            if (request.Authorization == Basic("ann", "secret")) return "<ok/>";
            response.StatusCode = 401;
            response.AddHeader("WWW-Authenticate", "Basic realm=\"wfs\"");
            return "";
        });

        [Fact]
        public void GetAndPostWriteTheResponseToTheFileAndPostSendsTheFileWithoutItsBom()
        {
            using (var server = new LocalServer((request, response) => request.Method + ":" + request.Body))
            {
                var manager = new CredentialManager();
                var postFile = Path.GetTempFileName();
                var responseFile = Path.GetTempFileName();
                File.WriteAllText(postFile, "<GetFeature/>", new UTF8Encoding(true));

                manager.Post(Window, new Uri(server.Url + "wfs"), 5, 5, postFile, responseFile);
                Assert.Equal("POST:<GetFeature/>", File.ReadAllText(responseFile));
                // Requests are recorded in arrival order, so index 0 is the POST and index 1 the
                // GET.
                Assert.Equal("text/xml", server.Requests[0].ContentType);

                manager.Get(Window, new Uri(server.Url + "wfs?REQUEST=GetCapabilities"), 5, 5, responseFile);
                Assert.Equal("GET:", File.ReadAllText(responseFile));
                Assert.Equal("/wfs?REQUEST=GetCapabilities", server.Requests[1].PathAndQuery);
                // The zero window handle is rejected before any request is made.
                Assert.Throws<ArgumentException>(() => manager.Get(IntPtr.Zero, new Uri(server.Url), 5, 5, responseFile));
            }
        }

        [Fact]
        public void A401AsksOnceForCredentialsAndTheStoredOnesServeTheNextRequests()
        {
            using (var server = BasicAuthServer())
            {
                var manager = new CredentialManager();
                var prompt = new Prompt(AuthenticationReturnCode.Success);
                var uri = new Uri(server.Url + "secure");

                manager.Authenticate(Window, uri, 5, 5, true, prompt);
                Assert.Equal(1, prompt.Calls);
                // The credential is looked up under the server's root URL rather than the
                // "/secure" path, so the stored entry covers the whole prefix.
                Assert.Equal("ann", manager.Credentials.GetCredential(new Uri(server.Url), "Basic").UserName);

                using (var response = manager.MakeRequest(Window, new GenericRequestFactory(uri, prompt)))
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // The count is still one: MakeRequest was answered from the stored credentials
                // without asking again.
                Assert.Equal(1, prompt.Calls);
            }
        }

        [Fact]
        public void CancelledPromptsAndServerErrorsReachTheCaller()
        {
            using (var server = BasicAuthServer())
            {
                var uri = new Uri(server.Url + "secure");
                // A UserCancelled prompt turns into OperationCanceledException rather than a
                // WebException.
                Assert.Throws<OperationCanceledException>(() =>
                    new CredentialManager().Authenticate(Window, uri, 5, 5, true, new Prompt(AuthenticationReturnCode.UserCancelled)));
                // An aborting handler leaves the 401 to the caller, as 025 expects of bad keys.
                var denied = Assert.Throws<WebException>(() =>
                    new CredentialManager().Authenticate(Window, uri, 5, 5, true, new Prompt(AuthenticationReturnCode.Abort)));
                // The exception carries the server's response, so the caller can read the 401
                // status from it.
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)denied.Response).StatusCode);
            }
            using (var server = new LocalServer((request, response) => { response.StatusCode = 500; return "broken"; }))
            {
                // A 500 with a body still throws, as a ProtocolError whose response holds the
                // status.
                var error = Assert.Throws<WebException>(() => new CredentialManager().Get(Window, new Uri(server.Url), 5, 5, Path.GetTempFileName()));
                Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
            }
        }

        [Fact]
        public void AProxyRefusingTheTunnelEndsTheRequest()
        {
            // a proxy that answers 502 to the first CONNECTs and drops the connections after them
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            int connects = 0;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    // AcceptTcpClient throws once proxy.Stop runs, which ends the background
                    // thread.
                    try { client = proxy.AcceptTcpClient(); } catch { return; }
                    using (client)
                    {
                        var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                        // Reads header lines until the blank line ending the CONNECT request, or
                        // until ReadLine returns null on a closed stream.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        // Past the third connection the client is closed with no reply at all.
                        if (Interlocked.Increment(ref connects) > 3) continue;
                        var reply = Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n");
                        client.GetStream().Write(reply, 0, reply.Length);
                    }
                }
            }) { IsBackground = true }.Start();
            var manager = new CredentialManager();
            var oldProxy = manager.Proxy;
            try
            {
                // The port comes from the listener bound to port 0 above.
                manager.Proxy = new WebProxy("127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port);
                // An https address makes the request go through the proxy as a CONNECT tunnel.
                var error = Assert.Throws<WebException>(() => manager.MakeRequest(Window, new GenericRequestFactory(new Uri("https://tiles.example.org/a"), 5, 5)));
                Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
                // Exactly one CONNECT arrived: the 502 ended the request with no second attempt.
                Assert.Equal(1, connects);
            }
            finally
            {
                // Puts back the value read before the test, even when an assert fails.
                manager.Proxy = oldProxy;
                proxy.Stop();
            }
        }
    }
}
