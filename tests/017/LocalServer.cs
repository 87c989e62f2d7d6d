using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Micm
{
    // A plain http server on 127.0.0.1 for the tests: each request is answered by the test's own handler.
    public sealed class LocalServer : IDisposable
    {
        public class Request { public string Method, PathAndQuery, Authorization, ContentType, Body; }

        readonly HttpListener _listener = new HttpListener();
        public readonly List<Request> Requests = new List<Request>();
        public string Url { get; }

        // answer(request, response) writes the status and returns the body to send.
        public LocalServer(Func<Request, HttpListenerResponse, string> answer)
        {
            // Binding to port 0 lets the system pick a free port; the probe is stopped so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose has closed the listener, and the thread
                    // returns.
                    try { context = _listener.GetContext(); } catch { return; }
                    var request = new Request
                    {
                        Method = context.Request.HttpMethod,
                        PathAndQuery = context.Request.Url.PathAndQuery,
                        Authorization = context.Request.Headers["Authorization"],
                        ContentType = context.Request.ContentType,
                    };
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    request.Body = Encoding.UTF8.GetString(body.ToArray()); // a BOM would stay as \uFEFF
                    // The list is added to from the serving thread, so the add is done under a
                    // lock on it.
                    lock (Requests) Requests.Add(request);
                    // A null answer is sent as an empty body.
                    var bytes = Encoding.UTF8.GetBytes(answer(request, context.Response) ?? "");
                    // The length is set before the body is written, so the response is sent with a
                    // fixed size.
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Close();
    }
}
