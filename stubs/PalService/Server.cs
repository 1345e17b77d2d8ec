// Stand-in for the PAL settings service, written for this project from its callers (the poster's FetchData and the
// poster configuration's connection test). It serves the organisations of a JSON file:
// GET .../GetOrgSettingsByOrgIdAsync?orgGuid=<id> and .../GetOrgProjectsByOrgIdAsync?orgGuid=<id> (with the
// organisation's function key in the x-functions-key header) answer the organisation's settings and project paths;
// GET .../TestEndpoint/<id>/<key> answers 200 for a known organisation and its function key (or the all-zero key of
// a local test), 403 for another key and 404 for an unknown organisation. GET .../Licensing/CheckSubscriptionAsync
// stands in for the licensing service: it answers false for every organisation (no subscription is ever valid here).
// Any path may come before these routes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PalService
{
    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly JArray _organizations;

        public Server(string dataFile, string url)
        {
            _organizations = (JArray)JObject.Parse(File.ReadAllText(dataFile))["organizations"];
            _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
        }

        /// <summary>
        /// The requests served, as "GET /path?query".
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    Serve(context);
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            lock (Requests) { Requests.Add(request.HttpMethod + " " + request.Url.PathAndQuery); }
            var segments = request.Url.AbsolutePath.Trim('/').Split('/');
            int status = 404;
            string body = "Not found";
            int test = Array.IndexOf(segments, "TestEndpoint");
            if (test >= 0 && segments.Length == test + 3)
            {
                var organization = Find(segments[test + 1]);
                if (organization != null && (segments[test + 2] == Guid.Empty.ToString() || segments[test + 2] == (string)organization["functionKey"]))
                {
                    status = 200;
                    body = "Connected to " + organization["name"];
                }
                else if (organization != null)
                {
                    status = 403;
                    body = "The key is not this organisation's.";
                }
            }
            else if (segments.Last() == "CheckSubscriptionAsync")
            {
                status = 200;
                body = "false";
            }
            else if (segments.Last() == "GetOrgSettingsByOrgIdAsync" || segments.Last() == "GetOrgProjectsByOrgIdAsync")
            {
                var organization = Find(request.QueryString["orgGuid"]);
                if (organization != null && request.Headers["x-functions-key"] != (string)organization["functionKey"])
                {
                    status = 401;
                    body = "Unauthorized";
                }
                else
                {
                    status = 200;
                    body = organization == null ? "[]" : organization[segments.Last() == "GetOrgSettingsByOrgIdAsync" ? "settings" : "projects"].ToString();
                }
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 && body.StartsWith("[") ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JToken Find(string organizationId)
        {
            return Guid.TryParse(organizationId, out Guid id) ? _organizations.FirstOrDefault(o => Guid.Parse((string)o["id"]) == id) : null;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public static class Program
    {
        /// <summary>
        /// PalService [&lt;organisations file&gt;] [&lt;url&gt;]: serves until it is stopped (defaults: organizations.json beside it,
        /// http://localhost:7080/).
        /// </summary>
        public static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "organizations.json");
            string url = args.Length > 1 ? args[1] : "http://localhost:7080/";
            using (var server = new Server(data, url))
            {
                server.Start();
                Console.WriteLine("PAL settings service stand-in on " + url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
