/*
 * Runs an HttpListener on a loopback port picked through a short-lived TcpListener. A background
 * thread logs each request's path and query, then answers it with the handler passed in. Dispose
 * closes the listener, which ends that loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.TileServer
{
    /// <summary>A plain http server on 127.0.0.1 answering each request from the test's own handler.</summary>
    sealed class LocalServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();

        public LocalServer(Func<HttpListenerRequest, Tuple<int, string, byte[]>> answer)
        {
            // Port 0 lets the system choose a free port; the probe is stopped so HttpListener can
            // bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread, so a server left open does not keep the process alive.
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is closed, and the thread then returns.
                    try { ctx = _listener.GetContext(); } catch { return; }
                    // Logged before the handler runs, so by the time a client has its reply the
                    // path is already listed.
                    lock (Requests) Requests.Add(ctx.Request.Url.PathAndQuery);
                    var reply = answer(ctx.Request);
                    ctx.Response.StatusCode = reply.Item1;
                    ctx.Response.ContentType = reply.Item2;
                    ctx.Response.OutputStream.Write(reply.Item3, 0, reply.Item3.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static Tuple<int, string, byte[]> Reply(string contentType, string body, int status = 200)
        {
            // The body is encoded as UTF-8; the status defaults to 200.
            return Tuple.Create(status, contentType, Encoding.UTF8.GetBytes(body));
        }

        public void Dispose() { _listener.Close(); }
    }
}
