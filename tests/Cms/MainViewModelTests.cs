/*
 * Drives MainViewModel's initialisation and commands against a TestServer that plays the CMS
 * server, using the real session, organisation, saved-search and user clients and a real
 * AuthenticationTools signed in against that same server. All other services are interface fakes
 * from Fake<T>.Create whose handlers record "Interface.Method" names in _calls. The
 * application-state fake keeps the started user and the active view in fields. Assertions read the
 * server's recorded requests as "METHOD path" strings, the recorded calls, and the exceptions
 * handed to the exception handler. Command work that runs unawaited is waited for by polling with
 * Until. xUnit builds a fresh instance for each test, and Dispose closes the HTTP client and the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Resources.Exceptions.AccessToken;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The main window of HIVE CMS through its view model, on the program's CMS clients
    /// (session, organisation, saved searches) addressing a CMS server stood in by a TestServer, the program's sign-in
    /// (AuthenticationTools), its saved-search cache and event hub: start a signed-in session and its refusal, sign out,
    /// the update check, save and run a saved search. The application state, home screen, updater and design-application
    /// services are stand-ins that record their calls. Feedback opens the FeedbackDialog through DialogPresenter, which
    /// cannot run under Mono (see the report).
    /// </summary>
    public class MainViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly AuthenticationTools _auth;
        private readonly HiveCmsClient _client;
        private readonly SavedSearchCache _savedSearchCache;
        private readonly EventHub _eventHub = new EventHub();
        private readonly List<string> _calls = new List<string>();
        private readonly List<Exception> _handled = new List<Exception>();
        private ActiveUser _started;
        private object _activeView;
        private bool _updateAvailable;

        public MainViewModelTests()
        {
            // BaseUri ends in "api", so trimming keeps the trailing slash; for example ".../api"
            // becomes ".../", and the CMS client then targets ".../cms", which gives request paths
            // such as /cms/api/v3/....
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            // Authentication addresses the same server root, so sign-in traffic also reaches _cms
            // and must be cleared before tests read Paths.
            _auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // A constructor cannot await, so sign-in is completed synchronously; every test starts
            // signed in.
            _auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            var savedSearches = new SavedSearchClient(_http, _auth);
            // Only the organisation, saved-search, session and user clients are given; the other
            // constructor arguments are null.
            _client = new HiveCmsClient(null, null, null, null, new OrganizationClient(_http, _auth), savedSearches, null,
                new SessionClient(_http, _auth), null, new UserClient(_http, _auth), null, null, null, null, null, null, null);
            // The cache's exception handler answers every call with null and records nothing.
            _savedSearchCache = new SavedSearchCache(savedSearches, Fake<IExceptionHandler>.Create(c => null));
            // A neutral "{}" reply stays set, and clearing the requests drops the sign-in traffic,
            // so Paths starts empty in every test.
            _cms.Reply("{}");
            _cms.Requests.Clear();
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// Locks Requests because server threads append to it while the test reads it.
        /// </summary>
        private List<string> Paths { get { lock (_cms.Requests) return _cms.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList(); } }

        /// <summary>Records a call of a stand-in by its method name.</summary>
        private T Recorder<T>(Func<IMethodCallMessage, object> answer = null) where T : class => Fake<T>.Create(c =>
        {
            // The prefix is the interface's name, which gives entries such as
            // "IHomeViewModel.InitializeViewModelAsync", the strings that Called checks.
            lock (_calls) _calls.Add(typeof(T).Name + "." + c.MethodName);
            // Without an answer function, every call returns null.
            return answer?.Invoke(c);
        });

        private bool Called(string call) { lock (_calls) return _calls.Contains(call); }

        /// <summary>The application state: the user it holds (none until a session starts), the event hub, the search bar.</summary>
        private IApplicationState App() => Recorder<IApplicationState>(c =>
        {
            // ActiveUser stays null until StartSession is called, and then becomes the ActiveUser
            // passed as its second argument; UserSettings follows that user. EndSessionAsync
            // returns a completed task so sign-out can await it.
            switch (c.MethodName)
            {
                case "get_ActiveUser": return _started;
                case "get_UserSettings": return _started?.Settings;
                case "get_EventHub": return _eventHub;
                case "get_Name": return "HIVE CMS v1.0 (test)";
                // The search bar's query is "wall", which is the text the save-search test expects
                // in the saved name.
                case "get_SearchBarViewModel": return Fake<ISearchBarViewModel>.Create(s => s.MethodName == "get_Query" ? "wall" : null);
                case "StartSession": _started = (ActiveUser)c.InArgs[1]; return null;
                case "EndSessionAsync": return Task.FromResult(0);
                case "set_ActiveView": _activeView = c.InArgs[0]; return null;
                default: return null;
            }
        });

        private SavedSearchesViewModel SavedSearches()
        {
            // GetUninitializedObject creates the view model without running any constructor; only
            // _savedSearchItems is then set by reflection, and every other field keeps its
            // default.
            var vm = (SavedSearchesViewModel)FormatterServices.GetUninitializedObject(typeof(SavedSearchesViewModel));
            typeof(SavedSearchesViewModel).GetField("_savedSearchItems", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(vm, new ObservableRangeCollection<SavedSearchItem>());
            return vm;
        }

        /// <summary>
        /// Reads the same private list, so tests can see what the view model added.
        /// </summary>
        private static IList<SavedSearchItem> Items(SavedSearchesViewModel vm) =>
            (IList<SavedSearchItem>)typeof(SavedSearchesViewModel).GetField("_savedSearchItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);

        /// <summary>The main window's view model as the program makes it, with its services set as the container sets them.</summary>
        private MainViewModel Main(SavedSearchesViewModel savedSearches = null)
        {
            // IsUpdateAvailableAsync reads _updateAvailable at call time, so changing the flag
            // affects the next check. UpdateAsync returns a completed task.
            var vm = new MainViewModel(
                Recorder<IAppUpdater>(c => c.MethodName == "IsUpdateAvailableAsync" ? Task.FromResult(_updateAvailable) : c.MethodName == "UpdateAsync" ? (object)Task.FromResult(0) : null),
                _auth,
                Recorder<IDesignApplicationManager>(),
                Recorder<IDesignApplicationMonitor>(),
                Recorder<IDesignApplicationWindowFocusTracker>(),
                Recorder<IHomeViewModel>(c => c.MethodName == "InitializeViewModelAsync" ? Task.FromResult(0) : null),
                savedSearches ?? SavedSearches(),
                Recorder<IAddContentViewModel>(c => c.MethodName == "InitializeViewModelAsync" ? Task.FromResult(0) : null),
                Recorder<ISearchContentViewModel>());
            // These members are set after construction, as the container sets them.
            vm.App = App();
            vm.Client = _client;
            // The cache manager gives out the real saved-search cache and nothing else.
            vm.Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_SavedSearches" ? _savedSearchCache : null);
            // Any call whose first argument is an exception is collected in _handled.
            vm.ExceptionHandler = Fake<IExceptionHandler>.Create(c =>
            {
                if (c.InArgs.Length > 0 && c.InArgs[0] is Exception)
                    lock (_handled) _handled.Add((Exception)c.InArgs[0]);
                return null;
            });
            return vm;
        }

        #region Start a signed-in session

        [Fact]
        public async Task A_signed_in_session_starts_on_the_server_loads_the_organisation_settings_and_initialises_the_home_screen()
        {
            var user = _auth.LoggedInUser;
            var vm = Main();
            // Set to true first, so the final assertion shows that initialisation clears it.
            vm.IsBusy = true;
            // This one body answers every request that follows. The session request takes the
            // user's admin flag, rights and settings from it, and the two organisation requests
            // still need it to succeed.
            _cms.Reply("{\"IsCmsAdmin\":true,\"Permissions\":{\"Granted\":[\"Libraries\"]},\"Settings\":{\"LogRunAutoCADCommands\":true}}");

            await vm.InitializeViewModelAsync();

            var organization = user.OrganizationId.ToString("D");
            // The session starts first; the organisation's settings and content-processor settings
            // follow, addressed by the organisation id in the Guid "D" format.
            Assert.Equal(new[]
            {
                "POST /cms/api/v3/session/StartSession",
                "GET /cms/api/v3/organization/" + organization + "/settings",
                "GET /cms/api/v3/organization/" + organization + "/contentprocessor/settings",
            }, Paths);
            // The application state holds the signed-in user with the organisation's settings, and the user's
            // settings and rights that the server gave with the session.
            Assert.Equal(user.Id, _started.Id);
            Assert.Equal(user.Email, _started.Email);
            Assert.Equal(user.OrganizationId, _started.Organization.Id);
            Assert.NotNull(_started.Organization.Settings);
            Assert.NotNull(_started.Organization.ContentProcessorSettings);
            Assert.True(_started.Settings.LogRunAutoCADCommands);
            Assert.Equal(new[] { "Libraries" }, _started.Permissions.Granted);
            Assert.True(_started.IsCmsAdmin);
            Assert.Equal("HIVE CMS v1.0 (test)", vm.Title);
            Assert.True(Called("IHomeViewModel.InitializeViewModelAsync"));
            Assert.True(Called("IDesignApplicationMonitor.Start"));
            Assert.True(Called("IDesignApplicationWindowFocusTracker.Start"));
            Assert.False(vm.IsBusy);
        }

        [Fact]
        public async Task A_session_is_refused_when_no_one_is_signed_in_or_the_server_rejects_it_and_nothing_loads()
        {
            var vm = Main();
            // Once signed out there is no token, so initialisation throws AccessTokenException
            // before any request is sent.
            await _auth.SignOutAsync();

            await Assert.ThrowsAsync<AccessTokenException>(() => vm.InitializeViewModelAsync());
            Assert.Empty(Paths);

            await _auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts);
            // With a 403 reply, StartSession is sent but refused, and the refusal surfaces as
            // HttpRequestException; nothing after it is requested.
            _cms.Reply("{\"Message\":\"no licence\"}", 403);

            await Assert.ThrowsAsync<HttpRequestException>(() => vm.InitializeViewModelAsync());
            Assert.Equal(new[] { "POST /cms/api/v3/session/StartSession" }, Paths);

            // StartSession on the application state never ran, and neither did the later steps.
            Assert.Null(_started);
            Assert.False(Called("IHomeViewModel.InitializeViewModelAsync"));
            Assert.False(Called("IDesignApplicationMonitor.Start"));
            Assert.False(Called("IAppUpdater.IsUpdateAvailableAsync"));
        }

        [Fact]
        public async Task The_first_login_clears_and_saves_the_first_login_flag_after_the_welcome_and_a_later_login_saves_nothing()
        {
            // The welcome itself (DialogPresenter.ShowDialog) cannot be shown under Mono: no dialog presenter can be
            // made here (IDialogPresenter names WPF's Window).
            var vm = Main();
            // IsFirstLogin true in the session's settings makes initialisation save the settings
            // back.
            _cms.Reply("{\"Settings\":{\"IsFirstLogin\":true}}");

            await vm.InitializeViewModelAsync();

            Assert.Equal("POST /cms/api/v3/user/SaveSettings", Paths.Last());
            // The request body has a UserSettingsJson string that itself holds JSON, so it is
            // parsed twice.
            var saved = Newtonsoft.Json.Linq.JObject.Parse((string)Newtonsoft.Json.Linq.JObject.Parse(_cms.Requests.Last().Body)["UserSettingsJson"]);
            Assert.False((bool)saved["IsFirstLogin"]);

            // The second initialisation runs on a cleared request list with IsFirstLogin false, so
            // any settings save would show up.
            _cms.Requests.Clear();
            _cms.Reply("{\"Settings\":{\"IsFirstLogin\":false}}");
            await vm.InitializeViewModelAsync();

            Assert.DoesNotContain("POST /cms/api/v3/user/SaveSettings", Paths);
        }

        #endregion

        #region Sign out

        [Fact]
        public async Task Sign_out_closes_the_design_apps_stops_the_monitors_ends_the_session_and_a_new_session_is_then_refused()
        {
            var vm = Main();

            // The command returns without waiting for its work; EndSessionAsync on the application
            // state is the step the test polls for.
            vm.SignOutCommand.Execute(null);
            await Until(() => Called("IApplicationState.EndSessionAsync"));

            Assert.True(Called("IDesignApplicationManager.CloseAll"));
            Assert.True(Called("IDesignApplicationMonitor.StopPollingForAnyApplication"));
            Assert.True(Called("IDesignApplicationWindowFocusTracker.StopTrackingAnyWindow"));
            // Signing out sends only EndSession to the CMS.
            Assert.Equal(new[] { "POST /cms/api/v3/session/EndSession" }, Paths);
            Assert.Null(_auth.LoggedInUser);
            Assert.False(vm.IsBusy);

            // Sign-out cleared the signed-in user, so a new session is refused before any request,
            // and the single EndSession path is still the only one.
            await Assert.ThrowsAsync<AccessTokenException>(() => vm.InitializeViewModelAsync());
            Assert.Single(Paths);
        }

        [Fact]
        public void The_monitors_stop_polling_at_sign_out_and_start_again()
        {
            // Null dependencies are enough here because only the timers are started and stopped.
            var monitor = new DesignApplicationMonitor(null, null);
            var tracker = new DesignApplicationWindowFocusTracker(null, null);
            monitor.Start();
            tracker.Start();

            monitor.StopPollingForAnyApplication();
            tracker.StopTrackingAnyWindow();
            Assert.False(Timer(monitor).Enabled);
            Assert.False(Timer(tracker).Enabled);

            monitor.Start();
            Assert.True(Timer(monitor).Enabled);
            monitor.StopPollingForAnyApplication();
        }

        /// <summary>
        /// Reads the private _timer field of either class by reflection.
        /// </summary>
        private static System.Timers.Timer Timer(object o) =>
            (System.Timers.Timer)o.GetType().GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        #endregion

        #region Update check

        [Fact]
        public async Task After_the_session_starts_an_offered_update_is_installed_and_none_is_installed_when_none_is_offered()
        {
            var vm = Main();
            await vm.InitializeViewModelAsync();
            // The update check runs unawaited after initialisation; the extra 100 ms gives an
            // unwanted UpdateAsync time to appear.
            await Until(() => Called("IAppUpdater.IsUpdateAvailableAsync"));
            await Task.Delay(100);
            Assert.False(Called("IAppUpdater.UpdateAsync"));

            _updateAvailable = true;
            await vm.InitializeViewModelAsync();
            await Until(() => Called("IAppUpdater.UpdateAsync"));
            // The update must follow a check: the last IsUpdateAvailableAsync comes before the
            // first UpdateAsync.
            lock (_calls)
                Assert.True(_calls.LastIndexOf("IAppUpdater.IsUpdateAvailableAsync") < _calls.IndexOf("IAppUpdater.UpdateAsync"));
        }

        #endregion

        #region Save and run a saved search

        [Fact]
        public async Task Save_search_saves_the_query_as_a_private_search_on_the_server_and_lists_it()
        {
            var savedSearches = SavedSearches();
            var vm = Main(savedSearches);
            var id = Guid.NewGuid();
            // The server's reply supplies the id that must reach both the list and the cache; the
            // escaped name matches what the view model builds from the query "wall".
            _cms.Reply("{\"SavedSearchId\":\"" + id + "\",\"Name\":\"Search: \\\"wall\\\"\",\"Scope\":\"Private\"}");

            vm.SaveSearchCommand.Execute(null);
            await Until(() => Items(savedSearches).Count == 1);

            Assert.Equal(new[] { "POST /cms/api/v3/savedsearch" }, Paths);
            var body = Newtonsoft.Json.Linq.JObject.Parse(_cms.Requests[0].Body);
            Assert.Equal("Search: \"wall\"", (string)body["Name"]);
            // The request sends the private scope as 0, while the reply names it "Private".
            Assert.Equal(0, (int)body["Scope"]);
            Assert.Equal(id, Items(savedSearches)[0].Data.SavedSearchId);
            Assert.Equal(id, _savedSearchCache.Single().SavedSearchId);
        }

        [Fact]
        public async Task A_search_the_server_refuses_to_save_goes_to_the_exception_handler_and_is_not_listed()
        {
            var savedSearches = SavedSearches();
            var vm = Main(savedSearches);
            // With a 500 reply, saving fails and the failure must reach the exception handler.
            _cms.Reply("{\"Message\":\"down\"}", 500);

            vm.SaveSearchCommand.Execute(null);
            // Waits for the handler, because the command's work finishes after Execute returns.
            await Until(() => { lock (_handled) return _handled.Count == 1; });

            Assert.Empty(Items(savedSearches));
            Assert.Empty(_savedSearchCache);
        }

        [Fact]
        public void A_saved_search_run_from_the_list_or_the_menu_is_handed_to_the_search_screen()
        {
            var savedSearches = SavedSearches();
            var vm = Main(savedSearches);
            var handed = new List<HomeSubTile>();
            // Collects every tile that is handed on through the event hub, in order.
            _eventHub.HomeSubTileSelectionChanged += (sender, tile) => handed.Add(tile);
            var walls = new SavedSearch { SavedSearchId = Guid.NewGuid(), Name = "Walls" };
            var roofs = new SavedSearch { SavedSearchId = Guid.NewGuid(), Name = "Roofs" };

            // One search runs from the list and one from the menu command; both must reach the
            // same event.
            savedSearches.Execute(walls);
            vm.ExecuteSavedSearchCommand.Execute(roofs);

            // Running a saved search switches the active view to the search content.
            Assert.Equal(ActiveView.SearchContent, _activeView);
            Assert.Equal(new[] { "Walls", "Roofs" }, handed.Select(t => t.Name));
            Assert.Same(walls, handed[0].Value);
            Assert.All(handed, t => Assert.Equal(HomeTileType.SavedSearches, t.Type));
        }

        #endregion

        private static async Task Until(Func<bool> condition)
        {
            // Polls up to 100 times at 50 ms, about five seconds, and then asserts once more, so a
            // condition that never holds fails the test instead of hanging it.
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }
    }
}
