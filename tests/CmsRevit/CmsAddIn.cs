using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.CmsRevit
{
    /// <summary>
    /// The HIVE CMS add-in in the Revit stand-in host, loaded from its .addin as Revit loads it; its local API listens on
    /// the port of this process. The host idles while a request waits, so the add-in's Revit work runs as in Revit.
    /// One host serves every test of the collection, as the add-in's server lives as long as the process.
    /// </summary>
    public sealed class CmsAddIn : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "cmsrevit-" + Guid.NewGuid().ToString("N"));
        public readonly RevitHost.Host Host = new RevitHost.Host("2026");
        private readonly HttpClient _client;

        public CmsAddIn()
        {
            Directory.CreateDirectory(Folder);
            Host.Load(Path.Combine(Revit.AddInFolders.PartOutput("014_TELBEZOHiveCmsRevit"), "TELBEZO.Hive.Cms.Revit.addin"));
            Host.Initialize();
            int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(Process.GetCurrentProcess().Id);
            _client = new HttpClient { BaseAddress = new Uri("http://localhost:" + port + "/"), Timeout = TimeSpan.FromSeconds(60) };
        }

        /// <summary>
        /// Sends a request (a body is sent as JSON), idling the host until the answer comes; returns the status and body.
        /// </summary>
        public (int Status, string Body) Send(HttpMethod method, string route, object body = null)
        {
            var request = new HttpRequestMessage(method, route);
            if (body != null) { request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"); }
            var task = _client.SendAsync(request);
            while (!task.IsCompleted)
            {
                Host.Idle();
                Thread.Sleep(20);
            }
            var response = task.Result;
            return ((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public JToken Get(string route) => Ok(Send(HttpMethod.Get, route));

        public JToken Post(string route, object body) => Ok(Send(HttpMethod.Post, route, body));

        private static JToken Ok((int Status, string Body) answer)
        {
            Assert.True(answer.Status == 200, answer.Status + " " + answer.Body);
            return answer.Body.Length == 0 ? null : JToken.Parse(answer.Body);
        }

        /// <summary>
        /// Writes a document in the stand-in's file format.
        /// </summary>
        public string File(string name, string content)
        {
            string path = Path.Combine(Folder, name);
            System.IO.File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Closes every open document, so a test starts from an empty session.
        /// </summary>
        public void CloseAll()
        {
            while (Host.UIApplication.ActiveUIDocument != null) { Run("close"); }
            // Documents opened without a view (the add-in's preview projects) never become the active one.
            foreach (var document in Host.UIApplication.Application.Documents.ToList()) { document.Close(false); }
        }

        /// <summary>
        /// A document of the stand-in's XML, saved by the host as Revit saves its files.
        /// </summary>
        public string Saved(string name, string content)
        {
            string path = File(name, content);
            Run("open " + path, "save", "close");
            return path;
        }

        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Execute(command);
                Host.Idle();
            }
        }

        public void Dispose()
        {
            Host.Shutdown();
        }
    }

    [CollectionDefinition("CmsRevit")]
    public class CmsRevitCollection : ICollectionFixture<CmsAddIn>
    {
    }
}
