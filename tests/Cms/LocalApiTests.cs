/*
 * Runs the CMS's local web API in this process with WebApp.Start on a free localhost port, then
 * posts Register and UnRegister data to it with HttpClient, as the design-application add-ins do.
 * For the whole test, a RealProxy-based recording manager replaces the static
 * WebApiStartup.DesignApplicationManager, so every manager call the API makes lands in lists the
 * assertions read. The registering process is this test process. A TestServer plays the add-in's
 * own API, so the proxy the API creates has something to answer its readiness check. Two posting
 * routes are covered: under the versioned RevitProcessHandle path and at the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Program.Tests.Account;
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
        public async Task Register_and_UnRegister_posts_reach_the_design_application_manager_with_the_programs_proxy()
        {
            var manager = new RecordingManager();
            // The manager is a static shared by every API request, so the earlier value is kept
            // here and restored in the finally block; otherwise the recorder would stay installed
            // for later code.
            var previous = WebApiStartup.DesignApplicationManager;
            WebApiStartup.DesignApplicationManager = manager.Proxy;
            // Only the API listens on this port; the add-in TestServer has its own address.
            var port = TestServer.FreePort();
            // The registering program: this process, whose add-in API is a test server (it answers the alive check).
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            try
            {
                // The using blocks dispose in reverse order: the web app stops first, then the
                // add-in server.
                using (var addIn = new TestServer())
                using (WebApp.Start<WebApiStartup>($"http://localhost:{port}/"))
                {
                    var addInRoot = addIn.BaseUri.Substring(0, addIn.BaseUri.Length - "/api".Length);

                    // As the Revit add-in (014 HiveCmsService) posts, with its address as the add-ins give it (no slash).
                    var revit = new DesignApplicationData(DesignApplicationType.Revit, 2022, pid, addInRoot);
                    // The trailing slash on the base address makes the relative "Register" and
                    // "UnRegister" resolve under RevitProcessHandle/ instead of replacing that
                    // last segment.
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}/hive-cms.web/v1/RevitProcessHandle/") })
                    {
                        var registered = await client.PostAsJsonAsync("Register", revit);
                        // The response body goes into the failure message, so a server-side error
                        // shows its own text.
                        Assert.True(registered.StatusCode == HttpStatusCode.OK, registered.StatusCode + " " + await registered.Content.ReadAsStringAsync());
                        // Registration must create exactly one UI entry, through AddAsync,
                        // carrying the posted process id, type and version.
                        var entry = Assert.Single(manager.Entries);
                        Assert.Equal(pid, entry.Data.ProcessId);
                        Assert.Equal(DesignApplicationType.Revit, entry.Data.Type);
                        Assert.Equal(2022, entry.Data.Version);
                        // It must also hand exactly one proxy to Add, and the proxy's runtime type
                        // follows the posted type.
                        var proxy = Assert.IsType<RevitDesignApplication>(Assert.Single(manager.Proxies));
                        // The posted root had no trailing slash, so the API adds one before the
                        // proxy uses it.
                        Assert.Equal(addInRoot + "/", proxy.ApiBaseUri);
                        // The reply is set before the check because IsDesignApplicationReady sends
                        // a GET to the add-in and reads this body as its answer.
                        addIn.Reply("true");
                        Assert.True(proxy.IsDesignApplicationReady());
                        Assert.Equal("GET /api/design-application/available", addIn.Last.Method + " " + addIn.Last.PathAndQuery);

                        // The same data is posted again, and the recorder removes the entry and
                        // the proxy that match it.
                        var unregistered = await client.PostAsJsonAsync("UnRegister", revit);
                        Assert.True(unregistered.StatusCode == HttpStatusCode.OK, unregistered.StatusCode + " " + await unregistered.Content.ReadAsStringAsync());
                        Assert.Empty(manager.Entries);
                        Assert.Empty(manager.Proxies);
                        // Order matters: AddAsync then Add at registration, and removal of the
                        // entry before the proxy at unregistration.
                        Assert.Equal(new[] { "AddAsync:" + pid, "Add:" + pid, "Remove:" + pid, "Remove proxy:" + pid }, manager.Calls);
                    }

                    // As the AutoCAD add-in (010 HiveCmsService) posts: at the root of the address.
                    var acad = new DesignApplicationData(DesignApplicationType.AutoCAD, 2024, pid, addInRoot);
                    // No path and no trailing slash, so "Register" resolves at the root of the API
                    // address.
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}") })
                    {
                        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Register", acad)).StatusCode);
                        Assert.Equal(pid, Assert.Single(manager.Entries).Data.ProcessId);
                        // The posted version reaches the AcadDesignApplication proxy unchanged.
                        Assert.Equal(2024, Assert.IsType<AcadDesignApplication>(Assert.Single(manager.Proxies)).Version);
                        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("UnRegister", acad)).StatusCode);
                        Assert.Empty(manager.Entries);
                        Assert.Empty(manager.Proxies);
                    }
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the static manager is always put back.
                WebApiStartup.DesignApplicationManager = previous;
            }
        }

        /// <summary>
        /// An IDesignApplicationManager that keeps the registered entries and the proxies in lists and records the
        /// AddAsync, Add and Remove calls (the real manager needs WPF's dispatcher and CollectionViewSource).
        /// </summary>
        private sealed class RecordingManager : RealProxy
        {
            /// <summary>
            /// One lock guards both lists. Invoke also hands it out as the manager's SyncLock, so
            /// code that locks SyncLock is excluded from Invoke and from the snapshot getters.
            /// </summary>
            private readonly object _syncLock = new object();
            /// <summary>
            /// Returned live through the DesignApplications getter, while Entries gives copies.
            /// </summary>
            private readonly ObservableRangeCollection<UiDesignApplication> _entries = new ObservableRangeCollection<UiDesignApplication>();
            private readonly List<DesignApplication> _proxies = new List<DesignApplication>();

            /// <summary>
            /// Written only inside Invoke under _syncLock, one string per mutating call, in call
            /// order.
            /// </summary>
            internal readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Passing the interface type lets GetTransparentProxy return an object that implements
            /// IDesignApplicationManager, and every member call on it arrives at Invoke as a
            /// message.
            /// </summary>
            internal RecordingManager() : base(typeof(IDesignApplicationManager))
            {
                Proxy = (IDesignApplicationManager)GetTransparentProxy();
            }

            internal IDesignApplicationManager Proxy { get; }

            /// <summary>
            /// Copies are taken under the lock, so assertions never enumerate a list that an API
            /// request thread is changing.
            /// </summary>
            internal List<UiDesignApplication> Entries
            {
                get { lock (_syncLock) { return _entries.ToList(); } }
            }

            internal List<DesignApplication> Proxies
            {
                get { lock (_syncLock) { return _proxies.ToList(); } }
            }

            /// <summary>
            /// Dispatches by method name, where property getters arrive as get_ names. The two
            /// Remove overloads share a name and are told apart by the runtime type of their
            /// argument. Any member not listed throws NotSupportedException, so an unexpected call
            /// from the API fails the request and shows up in the test.
            /// </summary>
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
                            // AddAsync returns an already completed task holding the new entry, so
                            // the API's await continues at once.
                            result = Task.FromResult(entry);
                            break;
                        case "Remove" when call.InArgs[0] is UiDesignApplication removed:
                            _entries.Remove(removed);
                            Calls.Add("Remove:" + removed.Data.ProcessId);
                            break;
                        case "Add" when call.InArgs[0] is DesignApplication proxy:
                            _proxies.Add(proxy);
                            Calls.Add("Add:" + proxy.ProcessId);
                            break;
                        case "get_AvailableDesignApplications":
                            result = _proxies.ToList();
                            break;
                        case "Remove" when call.InArgs[0] is DesignApplication proxy:
                            _proxies.Remove(proxy);
                            Calls.Add("Remove proxy:" + proxy.ProcessId);
                            break;
                        default:
                            throw new NotSupportedException(call.MethodName);
                    }
                }
                // The ReturnMessage carries the result and no out arguments; void members return
                // null.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
