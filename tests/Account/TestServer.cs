/*
 * Runs a background loop that takes one HTTP exchange at a time, records what the client sent, and
 * writes back a body chosen by route or else the default set by Reply. A test creates it, points a
 * proxy at BaseUri, sets a reply, makes the call, then reads Last or AssertLast. Requests and the
 * route table are locked because the loop runs on a pool thread while the test thread reads and
 * writes them. Dispose ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Program.Tests.Account
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that records each request and answers with the reply set by the test: the reply
    /// of the longest route ("METHOD path") that begins the request's method and path (a route ending in "?" takes
    /// only the path without a query), else the one reply.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        internal sealed class Request
        {
            /// <summary>
            /// Header fields are null when the request lacks that header, since the listener's
            /// header collection returns null for missing names.
            /// </summary>
            public string Method, PathAndQuery, Body, Authorization, UserId, Accept;
        }

        private readonly HttpListener _listener = new HttpListener();
        public readonly List<Request> Requests = new List<Request>();
        public readonly string Root, BaseUri;
        private readonly Dictionary<string, string> _routes = new Dictionary<string, string>();
        private int _status = 200;
        /// <summary>
        /// Status and content type apply to every reply, routed or not; only the body differs per
        /// route.
        /// </summary>
        private string _contentType = "application/json; charset=utf-8", _body = "null";

        public TestServer(int port = 0)
        {
            // The listener also takes the localhost prefix, so a URL using either host name
            // reaches it.
            if (port == 0)
                port = FreePort();
            Root = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Root);
            _listener.Prefixes.Add("http://localhost:" + port + "/");
            _listener.Start();
            BaseUri = Root + "api";
            // Serve blocks in GetContext, so it runs on a pool thread and the constructor returns
            // once the listener has started.
            Task.Run(() => Serve());
        }

        /// <summary>
        /// A port of 127.0.0.1 that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused port; stopping the probe frees that
            // port for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// With no request recorded the index is -1 and the list indexer throws.
        /// </summary>
        public Request Last => Requests[Requests.Count - 1];

        public List<string> Paths { get { lock (Requests) return Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList(); } }

        /// <summary>
        /// Checks the verb, path and query of the last request, and the headers that every proxy call sends.
        /// </summary>
        public Request AssertLast(string method, string pathAndQuery, Guid userId)
        {
            var last = Last;
            Xunit.Assert.Equal(method + " " + pathAndQuery, last.Method + " " + last.PathAndQuery);
            Xunit.Assert.Equal("NTLM", last.Authorization);
            Xunit.Assert.Equal(userId.ToString(), last.UserId);
            Xunit.Assert.Equal("application/json", last.Accept);
            return last;
        }

        public void Reply(string body, int status = 200, string contentType = "application/json; charset=utf-8")
        {
            _body = body;
            _status = status;
            _contentType = contentType;
        }

        /// <summary>
        /// Routes are keyed by "METHOD path"; setting the same route again replaces its body.
        /// </summary>
        public void Reply(string route, string body) { lock (_routes) _routes[route] = body; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContext throws and the catch ends the loop.
                try { context = _listener.GetContext(); } catch { return; }
                var request = context.Request;
                // The body is read in full and the request stored before any reply is written, so
                // the client's await only completes after the request is visible in Requests.
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    lock (Requests)
                    {
                        Requests.Add(new Request
                        {
                            Method = request.HttpMethod,
                            PathAndQuery = request.Url.PathAndQuery,
                            Body = reader.ReadToEnd(),
                            Authorization = request.Headers["Authorization"],
                            UserId = request.Headers["UserId"],
                            Accept = request.Headers["Accept"],
                        });
                    }
                }
                // A request with no query gets "?" appended: for GET /api/a/ the line is "GET
                // /api/a/?", which both "GET /api/a/" and "GET /api/a/?" begin.
                string line = request.HttpMethod + " " + request.Url.PathAndQuery + (request.Url.Query == "" ? "?" : ""), reply;
                lock (_routes)
                    reply = _routes.Where(r => line.StartsWith(r.Key)).OrderByDescending(r => r.Key.Length).Select(r => r.Value).FirstOrDefault() ?? _body;
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = _status;
                context.Response.ContentType = _contentType;
                // Setting the length before writing sends the reply with a Content-Length header
                // rather than chunked.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Close sends the response and releases the context before the loop waits for the
                // next request.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing the listener makes the blocked GetContext in Serve throw, which stops the
            // loop.
            _listener.Close();
        }
    }
}
