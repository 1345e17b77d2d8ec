/*
 * Each test points a ProbeDesignApplication at a TestServer that plays the program's web API, or
 * at a port with no API behind it. The proxy is tied either to the test's own process, which stays
 * alive, or to a copy of sleep that the test kills. Fake<T>.Create answers interface calls by
 * method name, with property reads arriving as "get_" plus the property name, so each fake manager
 * is a switch over those names. Replies are set on the server before the call they affect, and
 * every sleeper is killed and waited for, so no process is left running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using Program.Tests.Account;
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
    /// process has exited, the manager announcing a new selection, and the scanner finding an "acad.exe" process.
    /// </summary>
    public class DesignApplicationTests
    {
        // ---- the base class: availability check and HTTP helpers ----

        [Fact]
        public async Task Availability_is_false_when_the_alive_route_fails()
        {
            // The test's own process is alive, so only the alive route's answer can make the proxy
            // unavailable.
            using (var api = new TestServer())
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.Root))
            {
                // An empty body with status 503 is the reply to the requests that follow.
                api.Reply("", 503);
                Assert.False(await proxy.IsAvailableAsync());
            }
        }

        [Fact]
        public async Task Availability_is_false_once_the_process_has_exited_and_the_api_is_not_called()
        {
            using (var api = new TestServer())
            {
                // Each sleeper gets a new folder because File.Copy fails when the target file
                // already exists.
                var process = StartSleeper(Path.Combine(NewTempFolder(), "sleeper"));
                ProbeDesignApplication proxy;
                try
                {
                    // The proxy is made while the sleeper still runs; the finally block kills it
                    // even if the constructor throws.
                    proxy = new ProbeDesignApplication(process.Id, api.Root);
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                }

                using (proxy)
                {
                    Assert.False(await proxy.IsAvailableAsync());
                    // No request at all shows that the exited process decides the answer before
                    // any HTTP call is made.
                    Assert.Empty(api.Requests);
                }
            }
        }

        [Fact]
        public async Task ExecutionStrategy_runs_the_action_only_when_available()
        {
            using (var api = new TestServer())
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.Root))
            {
                var runs = 0;
                // Under the server's first reply the proxy counts as available, so the action runs
                // once and its 42 comes back.
                Assert.Equal(42, await proxy.RunAsync(() => { runs++; return Task.FromResult(42); }));

                api.Reply("", 500);
                // Once the server answers 500 the action is skipped and default(int), 0, is
                // returned; runs stays at 1.
                Assert.Equal(0, await proxy.RunAsync(() => { runs++; return Task.FromResult(42); }));
                Assert.Equal(1, runs);
            }
        }

        [Fact]
        public void IsDesignApplicationReady_is_false_when_nothing_listens()
        {
            // FreePort yields a port with no listener, so the readiness probe's connection is
            // refused.
            var baseUri = $"http://127.0.0.1:{TestServer.FreePort()}/";
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, baseUri))
            {
                Assert.False(proxy.IsDesignApplicationReady());
            }
        }

        [Fact]
        public async Task A_failed_Get_throws_with_the_status_and_the_answer()
        {
            using (var api = new TestServer())
            using (var proxy = new ProbeDesignApplication(Process.GetCurrentProcess().Id, api.Root))
            {
                api.Reply("broken", 500);
                // The route is only a path here; the server gives the 500 reply whatever the
                // route.
                var error = await Assert.ThrowsAsync<HttpRequestException>(() => proxy.GetAsync<bool>("api/acad/documents/isSaved"));
                Assert.Contains("500", error.Message);
                Assert.Contains("broken", error.Message);
            }
        }

        // ---- the monitor ----

        [Fact]
        public void Monitor_drops_the_programs_whose_process_has_exited()
        {
            var sleeper = StartSleeper(Path.Combine(NewTempFolder(), "sleeper"));
            // Port 1 serves no API for either proxy, so in this test only the process state tells
            // the two apart.
            var running = new ProbeDesignApplication(Process.GetCurrentProcess().Id, "http://127.0.0.1:1/");
            var exited = new ProbeDesignApplication(sleeper.Id, "http://127.0.0.1:1/");
            sleeper.Kill();
            sleeper.WaitForExit();

            var available = new List<ProxyBase> { running, exited };
            var removed = new BlockingCollection<ProxyBase>();
            // The monitor calls this fake from its own thread, so the shared list is read and
            // changed only under its lock.
            var manager = Fake<IDesignApplicationManager>.Create(call =>
            {
                switch (call.MethodName)
                {
                    case "get_AvailableDesignApplications":
                        // A copy is handed out so the monitor can enumerate it while Remove
                        // changes the list.
                        lock (available) return available.ToList();
                    case "Remove":
                        var designApplication = (ProxyBase)call.Args[0];
                        // By reference: proxies of one program and title compare equal.
                        lock (available) available.RemoveAll(da => ReferenceEquals(da, designApplication));
                        // The BlockingCollection lets the test wait for the monitor's removal with
                        // a timeout instead of polling.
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
            // Six seconds covers at least one more check; nothing further removed means the
            // running proxy is kept and the exited one is not removed twice.
            Thread.Sleep(TimeSpan.FromSeconds(6));
            Assert.Empty(removed);
            lock (available) Assert.Same(running, Assert.Single(available));
        }

        // ---- the manager ----

        [Fact]
        public void Selecting_another_design_application_is_announced_once()
        {
            // As the constructor leaves it with no design application (it builds a WPF collection view, which Mono lacks).
            var manager = (DesignApplicationManager)FormatterServices.GetUninitializedObject(typeof(DesignApplicationManager));
            // The uninitialized manager has no subscribers until these handlers are added, so both
            // lists start empty.
            var changed = new List<string>();
            var selected = new List<string>();
            manager.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            manager.OnSelectionChanged += (s, id) => selected.Add(id);
            var revit = new UiDesignApplication { Id = "revit-2020", DisplayName = "Revit 2020" };

            // The first assignment raises PropertyChanged for SelectedDesignApplication and passes
            // the Id "revit-2020" to OnSelectionChanged.
            manager.SelectedDesignApplication = revit;
            Assert.Same(revit, manager.SelectedDesignApplication);
            Assert.Equal(new[] { nameof(DesignApplicationManager.SelectedDesignApplication) }, changed);
            Assert.Equal(new[] { "revit-2020" }, selected);

            // The same one again: nothing is announced.
            manager.SelectedDesignApplication = revit;
            Assert.Single(changed);
            Assert.Single(selected);
        }

        // ---- the scanner ----

        [Fact]
        public async Task Scanner_registers_a_running_acad_exe()
        {
            // The folder name is "cms-design-" followed by 32 hex digits, and the scanner reports
            // it as Architecture.
            var folder = NewTempFolder();
            // The copy is named acad.exe so that its running process is named like AutoCAD.
            var acad = StartSleeper(Path.Combine(folder, "acad.exe"));
            try
            {
                var added = new List<DesignApplicationData>();
                var manager = Fake<IDesignApplicationManager>.Create(call =>
                {
                    switch (call.MethodName)
                    {
                        // The added list doubles as the sync lock, which AddAsync also locks
                        // before it appends.
                        case "get_SyncLock":
                            return added;
                        case "get_DesignApplications":
                            return new ObservableRangeCollection<UiDesignApplication>();
                        case "AddAsync":
                            var data = (DesignApplicationData)call.Args[0];
                            lock (added) added.Add(data);
                            // AddAsync completes at once with a UI model that wraps the data it
                            // was given.
                            return Task.FromResult(new UiDesignApplication { Data = data });
                        default:
                            return null;
                    }
                });

                await new DesignApplicationScanner(Fake<ILogger>.Create(call => null), manager).ScanAsync();

                // Other acad.exe processes may be running, so only the entry for this sleeper's
                // process id has to be unique.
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

        /// <summary>
        /// A proxy of a "Revit" in the given process, with the base class's protected members
        /// opened for the tests.
        /// </summary>
        private sealed class ProbeDesignApplication : ProxyBase
        {
            /// <summary>
            /// The type and version are fixed to Revit 2020, and the fake logger answers every call
            /// with null.
            /// </summary>
            public ProbeDesignApplication(int processId, string apiBaseUri)
                : base(DesignApplicationType.Revit, 2020, processId, apiBaseUri, Fake<ILogger>.Create(call => null))
            {
            }

            /// <summary>
            /// These three wrappers only forward to the protected members so that tests can call
            /// them.
            /// </summary>
            public Task<bool> IsAvailableAsync() => VerifyAvailabilityAsync();
            public Task<T> RunAsync<T>(Func<Task<T>> action) => ExecutionStrategy(action);
            public Task<T> GetAsync<T>(string route) => Get<T>(route);
        }

        private static string NewTempFolder()
        {
            // Format "N" writes the GUID as 32 hex digits without hyphens, which gives every call
            // its own folder.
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
            // This depends on a Unix /bin/sleep; the copy takes the file name of the path it is
            // given.
            File.Copy("/bin/sleep", path);
            // The argument "60" limits the sleep to a minute, and UseShellExecute false starts the
            // copied file directly.
            var process = Process.Start(new ProcessStartInfo(path, "60") { UseShellExecute = false });
            // Let the process start so that its name and main module can be read.
            Thread.Sleep(300);
            return process;
        }
    }
}
