using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using Xunit;
using DesignApplicationData = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationData;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;
using UiDesignApplication = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplication;

namespace Program.Tests.Cms
{
    /// <summary>
    /// HIVE CMS's local web API (WebApiStartup), started through the Owin stand-in on a free localhost
    /// port, receiving the add-ins' Register/UnRegister posts as they send them.
    /// </summary>
    public class LocalApiTests
    {
        [Fact]
        public async Task Register_and_UnRegister_posts_reach_the_design_application_manager()
        {
            var manager = new RecordingManager();
            var previous = WebApiStartup.DesignApplicationManager;
            WebApiStartup.DesignApplicationManager = manager.Proxy;
            var port = FreePort();
            try
            {
                using (WebApp.Start<WebApiStartup>($"http://localhost:{port}/"))
                {
                    // As the Revit add-in (014 HiveCmsService) posts.
                    var revit = new DesignApplicationData(DesignApplicationType.Revit, 2022, 4242, "http://localhost:4242/");
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}/hive-cms.web/v1/RevitProcessHandle/") })
                    {
                        var registered = await client.PostAsJsonAsync("Register", revit);
                        Assert.True(registered.StatusCode == HttpStatusCode.OK, registered.StatusCode + " " + await registered.Content.ReadAsStringAsync());
                        var entry = Assert.Single(manager.Entries);
                        Assert.Equal(4242, entry.Data.ProcessId);
                        Assert.Equal(DesignApplicationType.Revit, entry.Data.Type);
                        Assert.Equal(2022, entry.Data.Version);
                        Assert.Equal("http://localhost:4242/", entry.Data.ApiBaseUri);

                        var unregistered = await client.PostAsJsonAsync("UnRegister", revit);
                        Assert.True(unregistered.StatusCode == HttpStatusCode.OK, unregistered.StatusCode + " " + await unregistered.Content.ReadAsStringAsync());
                        Assert.Empty(manager.Entries);
                        Assert.Equal(new[] { "AddAsync:4242", "Remove:4242" }, manager.Calls);
                    }

                    // As the AutoCAD add-in (010 HiveCmsService) posts: at the root of the address.
                    var acad = new DesignApplicationData(DesignApplicationType.AutoCAD, 2024, 4343, "http://localhost:4343/");
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}") })
                    {
                        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Register", acad)).StatusCode);
                        Assert.Equal(4343, Assert.Single(manager.Entries).Data.ProcessId);
                        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("UnRegister", acad)).StatusCode);
                        Assert.Empty(manager.Entries);
                    }
                }
            }
            finally
            {
                WebApiStartup.DesignApplicationManager = previous;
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

        /// <summary>
        /// An IDesignApplicationManager that keeps the registered entries in a list and records the
        /// AddAsync and Remove calls (the real manager needs WPF's dispatcher and CollectionViewSource).
        /// </summary>
        private sealed class RecordingManager : RealProxy
        {
            private readonly object _syncLock = new object();
            private readonly ObservableRangeCollection<UiDesignApplication> _entries = new ObservableRangeCollection<UiDesignApplication>();

            internal readonly List<string> Calls = new List<string>();

            internal RecordingManager() : base(typeof(IDesignApplicationManager))
            {
                Proxy = (IDesignApplicationManager)GetTransparentProxy();
            }

            internal IDesignApplicationManager Proxy { get; }

            internal List<UiDesignApplication> Entries
            {
                get { lock (_syncLock) { return _entries.ToList(); } }
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                object result = null;
                lock (_syncLock)
                {
                    switch (call.MethodName)
                    {
                        case "get_SyncLock":
                            result = _syncLock;
                            break;
                        case "get_DesignApplications":
                            result = _entries;
                            break;
                        case "AddAsync":
                            var data = (DesignApplicationData)call.InArgs[0];
                            var entry = new UiDesignApplication { Data = data };
                            _entries.Add(entry);
                            Calls.Add("AddAsync:" + data.ProcessId);
                            result = Task.FromResult(entry);
                            break;
                        case "Remove" when call.InArgs[0] is UiDesignApplication removed:
                            _entries.Remove(removed);
                            Calls.Add("Remove:" + removed.Data.ProcessId);
                            break;
                        default:
                            throw new NotSupportedException(call.MethodName);
                    }
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
