using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Program.Tests.Revit;
using Xunit;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// The HIVE CMS AutoCAD add-in in the AutoCAD stand-in host, started as README says (a process of its own, whose
    /// id gives the add-in's port), with a folder and a user profile of the test's own. Lines typed go to the host's
    /// input (commands and the answers to prompts); what the host writes is kept.
    /// </summary>
    public sealed class AcadProcess : IDisposable
    {
        public readonly string Folder = AddInFolders.NewFolder();
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();
        private readonly HttpClient _client;

        public AcadProcess()
        {
            string host = Path.Combine(AddInFolders.PartOutput(Path.Combine("stubs", "AutoCAD", "AcadHost")), "AcadHost.exe");
            string addIn = Path.Combine(AddInFolders.PartOutput("010_TELBEZOHiveCmsAcad"), "TELBEZO.Hive.Cms.Acad.dll");
            var start = new ProcessStartInfo("mono", "\"" + host + "\" \"" + addIn + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Folder,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Folder, "config");
            _process = Process.Start(start);
            _process.OutputDataReceived += (sender, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _process.ErrorDataReceived += (sender, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            WaitForOutput("Initialize TELBEZO.Hive.Cms.Acad.Commands");
            int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(_process.Id);
            _client = new HttpClient { BaseAddress = new Uri("http://localhost:" + port + "/"), Timeout = TimeSpan.FromSeconds(60) };
        }

        /// <summary>
        /// The host's process id (the add-in's port is derived from it).
        /// </summary>
        public int ProcessId => _process.Id;

        public string Output
        {
            get { lock (_output) { return _output.ToString(); } }
        }

        /// <summary>
        /// Types a line to the host: a command, or the answer to a prompt.
        /// </summary>
        public void Type(string line) => _process.StandardInput.WriteLine(line);

        /// <summary>
        /// The host's output once it holds the text (the test fails when it does not within the seconds).
        /// </summary>
        public string WaitForOutput(string text, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10 && !Output.Contains(text); i++) { Thread.Sleep(100); }
            Assert.True(Output.Contains(text), "no \"" + text + "\" in:\n" + Output);
            return Output;
        }

        public (int Status, string Body) Send(HttpMethod method, string route, object body = null)
        {
            var request = new HttpRequestMessage(method, route);
            if (body != null) { request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"); }
            var response = _client.SendAsync(request).Result;
            return ((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public JToken Get(string route) => Ok(Send(HttpMethod.Get, route));

        public JToken Post(string route, object body) => Ok(Send(HttpMethod.Post, route, body));

        private JToken Ok((int Status, string Body) answer)
        {
            Assert.True(answer.Status == 200, answer.Status + " " + answer.Body + "\n" + Output);
            return answer.Body.Length == 0 ? null : JToken.Parse(answer.Body);
        }

        public void Dispose()
        {
            try
            {
                Type("quit");
                if (!_process.WaitForExit(10000)) { _process.Kill(); }
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
