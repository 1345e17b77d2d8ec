using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Program.Tests.Cms
{
    /// <summary>
    /// A CMS server on 127.0.0.1 that answers each request with the reply of the longest route ("METHOD path")
    /// that begins its method and path (a route ending in "?" takes only the path without a query), and records the requests.
    /// </summary>
    internal sealed class RouteServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _replies = new Dictionary<string, string>();
        public readonly List<Program.Tests.Account.TestServer.Request> Requests = new List<Program.Tests.Account.TestServer.Request>();
        public readonly string Root;

        public RouteServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            Task.Run(() => Serve());
        }

        public List<string> Paths { get { lock (Requests) return Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList(); } }

        public void Reply(string route, string body) { lock (_replies) _replies[route] = body; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch { return; }
                var request = context.Request;
                string line = request.HttpMethod + " " + request.Url.PathAndQuery;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    var body = reader.ReadToEnd();
                    lock (Requests)
                        Requests.Add(new Program.Tests.Account.TestServer.Request { Method = request.HttpMethod, PathAndQuery = request.Url.PathAndQuery, Body = body });
                }
                string reply;
                lock (_replies)
                    reply = _replies.Where(r => (line + (request.Url.Query == "" ? "?" : "")).StartsWith(r.Key)).OrderByDescending(r => r.Key.Length).Select(r => r.Value).FirstOrDefault() ?? "{}";
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
