using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Network;
using Xunit;
using ProxyBase = TELBEZO.Hive.Cms.DesignApplication.DesignApplication;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;
using DesignApplicationData = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationData;
using UiDesignApplication = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplication;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The design-application layer of HIVE CMS (008) without Revit or AutoCAD: the proxies' HTTP
    /// calls against a web API served here on 127.0.0.1, the monitor dropping programs whose
    /// process has exited, and the scanner finding an "acad.exe" process.
    /// </summary>
    public class DesignApplicationTests
    {
        // ---- the base class: availability check and HTTP helpers ----

        [Fact]
        public async Task Availability_is_true_when_the_alive_route_answers()
        {
            using (var api = new LocalApi((path, body) => path == "/api/design-application/available" ? (200, "true") : (404, "")))
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.BaseUri))
            {
                Assert.True(await proxy.IsAvailableAsync());
                Assert.Contains("/api/design-application/available", api.Requests);
            }
        }

        [Fact]
        public async Task Availability_is_false_when_the_alive_route_fails()
        {
            using (var api = new LocalApi((path, body) => (503, "")))
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.BaseUri))
            {
                Assert.False(await proxy.IsAvailableAsync());
            }
        }

        [Fact]
        public async Task Availability_is_false_once_the_process_has_exited_and_the_api_is_not_called()
        {
            using (var api = new LocalApi((path, body) => (200, "true")))
            {
                var process = StartSleeper(Path.Combine(NewTempFolder(), "sleeper"));
                ProbeDesignApplication proxy;
                try
                {
                    proxy = new ProbeDesignApplication(process.Id, api.BaseUri);
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                }

                using (proxy)
                {
                    Assert.False(await proxy.IsAvailableAsync());
                    Assert.Empty(api.Requests);
                }
            }
        }

        [Fact]
        public async Task ExecutionStrategy_runs_the_action_only_when_available()
        {
            var alive = true;
            using (var api = new LocalApi((path, body) => alive ? (200, "true") : (500, "")))
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.BaseUri))
            {
                var runs = 0;
                Assert.Equal(42, await proxy.RunAsync(() => { runs++; return Task.FromResult(42); }));

                alive = false;
                Assert.Equal(0, await proxy.RunAsync(() => { runs++; return Task.FromResult(42); }));
                Assert.Equal(1, runs);
            }
        }

        [Fact]
        public void IsDesignApplicationReady_is_false_when_nothing_listens()
        {
            var baseUri = $"http://127.0.0.1:{FreePort()}/";
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, baseUri))
            {
                Assert.False(proxy.IsDesignApplicationReady());
            }
        }

        [Fact]
        public async Task Post_sends_json_to_the_route_and_reads_the_json_answer()
        {
            string received = null;
            using (var api = new LocalApi((path, body) =>
            {
                if (path != "/api/c3d/styles/process")
                    return (404, "");
                received = body;
                return (200, "{\"Name\":\"echo\",\"Count\":3}");
            }))
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.BaseUri))
            {
                var answer = await proxy.PostAsync<Sample>(AcadApiConstants.PROCESS_C3D_STYLE, new Sample { Name = "sent", Count = 1 });

                Assert.Equal("echo", answer.Name);
                Assert.Equal(3, answer.Count);
                Assert.Equal("sent", JsonConvert.DeserializeObject<Sample>(received).Name);
            }
        }

        [Fact]
        public async Task Get_reads_the_json_answer_and_a_failed_call_throws_with_the_status()
        {
            using (var api = new LocalApi((path, body) => path == "/api/design-application/available" ? (200, "true") : (500, "broken")))
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.BaseUri))
            {
                Assert.True(await proxy.GetAsync<bool>(AcadApiConstants.DESIGN_APP_READY));

                var error = await Assert.ThrowsAsync<HttpRequestException>(() => proxy.GetAsync<bool>("api/acad/documents/isSaved"));
                Assert.Contains("500", error.Message);
                Assert.Contains("broken", error.Message);
            }
        }

        [Fact]
        public void GetUrl_puts_the_route_after_the_base_address()
        {
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, "http://localhost:12345/"))
            {
                Assert.Equal("http://localhost:12345/api/revit/documents/active", proxy.Url("/api/revit/documents/active"));
                Assert.Equal("http://localhost:12345/api/revit/families/process", proxy.Url(HiveUrl.RevitFamily));
            }
        }

        [Fact]
        public void The_connector_address_uses_the_port_derived_from_the_process_id()
        {
            // 1234567 keeps its first five digits: port 12345.
            Assert.Equal("http://localhost:12345/api/design-application/available",
                Routing.Hive_Connector_Api(1234567, AcadApiConstants.DESIGN_APP_READY));
        }

        // ---- the monitor ----

        [Fact]
        public void Monitor_drops_the_programs_whose_process_has_exited()
        {
            var sleeper = StartSleeper(Path.Combine(NewTempFolder(), "sleeper"));
            var running = new ProbeDesignApplication(Process.GetCurrentProcess().Id, "http://127.0.0.1:1/");
            var exited = new ProbeDesignApplication(sleeper.Id, "http://127.0.0.1:1/");
            sleeper.Kill();
            sleeper.WaitForExit();

            var available = new List<ProxyBase> { running, exited };
            var removed = new BlockingCollection<ProxyBase>();
            var manager = Fake<IDesignApplicationManager>.Create(call =>
            {
                switch (call.MethodName)
                {
                    case "get_AvailableDesignApplications":
                        lock (available) return available.ToList();
                    case "Remove":
                        var designApplication = (ProxyBase)call.Args[0];
                        // By reference: proxies of one program and title compare equal.
                        lock (available) available.RemoveAll(da => ReferenceEquals(da, designApplication));
                        removed.Add(designApplication);
                        return null;
                    default:
                        return null;
                }
            });

            var monitor = new DesignApplicationMonitor(Fake<ILogger>.Create(call => null), manager);
            monitor.Start();

            // The monitor checks every 5 seconds.
            Assert.True(removed.TryTake(out var first, TimeSpan.FromSeconds(20)));
            Assert.Same(exited, first);
            Thread.Sleep(TimeSpan.FromSeconds(6));
            Assert.Empty(removed);
            lock (available) Assert.Same(running, Assert.Single(available));
        }

        // ---- the scanner ----

        [Fact]
        public async Task Scanner_registers_a_running_acad_exe()
        {
            var folder = NewTempFolder();
            var acad = StartSleeper(Path.Combine(folder, "acad.exe"));
            try
            {
                var added = new List<DesignApplicationData>();
                var manager = Fake<IDesignApplicationManager>.Create(call =>
                {
                    switch (call.MethodName)
                    {
                        case "get_SyncLock":
                            return added;
                        case "get_DesignApplications":
                            return new ObservableRangeCollection<UiDesignApplication>();
                        case "AddAsync":
                            var data = (DesignApplicationData)call.Args[0];
                            lock (added) added.Add(data);
                            return Task.FromResult(new UiDesignApplication { Data = data });
                        default:
                            return null;
                    }
                });

                await new DesignApplicationScanner(Fake<ILogger>.Create(call => null), manager).ScanAsync();

                var found = Assert.Single(added, data => data.ProcessId == acad.Id);
                // The install folder's name, taken from the executable's folder.
                Assert.Equal(Path.GetFileName(folder), found.Architecture);
            }
            finally
            {
                acad.Kill();
                acad.WaitForExit();
            }
        }

        // ---- helpers ----

        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// A proxy of a "Revit" in the given process, with the base class's protected members
        /// opened for the tests.
        /// </summary>
        private sealed class ProbeDesignApplication : ProxyBase
        {
            public ProbeDesignApplication(int processId, string apiBaseUri)
                : base(DesignApplicationType.Revit, 2020, processId, apiBaseUri, Fake<ILogger>.Create(call => null))
            {
            }

            public Task<bool> IsAvailableAsync() => VerifyAvailabilityAsync();
            public Task<T> RunAsync<T>(Func<Task<T>> action) => ExecutionStrategy(action);
            public Task<T> PostAsync<T>(string route, object body) => Post<T>(route, body);
            public Task<T> GetAsync<T>(string route) => Get<T>(route);
            public string Url(string route) => GetUrl(route);
        }

        /// <summary>
        /// An implementation of interface T whose calls all go to one handler (its return value is
        /// the call's result; null gives the type's default).
        /// </summary>
        private sealed class Fake<T> : RealProxy where T : class
        {
            private readonly Func<IMethodCallMessage, object> _handler;

            private Fake(Func<IMethodCallMessage, object> handler) : base(typeof(T))
            {
                _handler = handler;
            }

            public static T Create(Func<IMethodCallMessage, object> handler)
            {
                return (T)new Fake<T>(handler).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var result = _handler(call);
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (result == null && returnType.IsValueType && returnType != typeof(void))
                    result = Activator.CreateInstance(returnType);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// A web API on 127.0.0.1 answering each request with the handler's (status, JSON body),
        /// given the path and the request body; it records the paths asked.
        /// </summary>
        private sealed class LocalApi : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly Func<string, string, (int, string)> _handler;

            public LocalApi(Func<string, string, (int, string)> handler)
            {
                _handler = handler;
                BaseUri = $"http://127.0.0.1:{FreePort()}/";
                _listener.Prefixes.Add(BaseUri);
                _listener.Start();
                Task.Run(ServeAsync);
            }

            public string BaseUri { get; }

            public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

            private async Task ServeAsync()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();

                    var path = context.Request.Url.AbsolutePath;
                    Requests.Enqueue(path);
                    var (status, json) = _handler(path, body);

                    var bytes = Encoding.UTF8.GetBytes(json ?? "");
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string NewTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "cms-design-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs a copy of sleep under the given path (so its process name is the file's), for a
        /// minute at most.
        /// </summary>
        private static Process StartSleeper(string path)
        {
            File.Copy("/bin/sleep", path);
            var process = Process.Start(new ProcessStartInfo(path, "60") { UseShellExecute = false });
            // Let the process start so that its name and main module can be read.
            Thread.Sleep(300);
            return process;
        }
    }
}
