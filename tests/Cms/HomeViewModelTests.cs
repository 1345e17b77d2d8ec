/*
 * Drives the home screen and the configure-home dialog over real HTTP. The constructor builds the
 * program's caches over clients that share one HiveCmsHttpClient pointed at a local TestServer,
 * gives each route its canned reply, and clears the recorded requests so each test sees only its
 * own traffic. The view models' constructors cannot run here, so Home and ConfigureHome create
 * uninitialized instances and set private fields and command backing fields by reflection, binding
 * the commands to the view models' own private methods. Tests execute commands and assert on
 * recorded paths, cache contents and View.Over views, which filter and sort only when refreshed;
 * Until waits for commands that finish asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Program.Tests.Account;
using Xunit;
using Permissions = TELBEZO.Hive.Cms.Shared.Client.Constants;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The home screen through its view models, on the program's caches built as the
    /// program builds them (each over its client on a HiveCmsHttpClient) against a small CMS server on 127.0.0.1 that
    /// answers each route with its own reply and records the requests: the tiles and caches loaded per permission,
    /// a tile's sub-view, a sub tile handed to the search screen, refresh, the management portal, and the
    /// configure-home dialog (reorder and save the tiles).
    /// </summary>
    public class HomeViewModelTests : IDisposable
    {
        /// <summary>
        /// Every client here talks to this one server; its Requests list records each call, and the
        /// assertions read it back as method plus path.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly CacheManager _caches;
        private readonly HomeTileClient _homeTileClient;
        private readonly EventHub _eventHub = new EventHub();
        /// <summary>
        /// Tile ids are fresh for each test instance, so tests find a tile by id through CachedTile
        /// rather than by its position.
        /// </summary>
        private readonly Guid _librariesTile = Guid.NewGuid();
        private readonly Guid _tagsTile = Guid.NewGuid();
        private readonly Guid _searchesTile = Guid.NewGuid();

        public HomeViewModelTests()
        {
            // A reply with no route, set before anything is built, so the sign-in below is
            // answered with "{}" before the routes get replies of their own.
            _cms.Reply("{}");
            // The clients' paths sit under /cms on the server root, which is why the assertions
            // expect the "/cms/..." prefix.
            _http = new HiveCmsHttpClient(_cms.Root + "cms");
            var auth = new AuthenticationTools(_cms.Root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // A constructor cannot await, so the sign-in is waited on synchronously; the fixture
            // is signed in before any test body runs.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            // Answers every call with null, so a void call on the handler does nothing and no
            // failure reaches the test through it.
            var handler = Fake<IExceptionHandler>.Create(c => null);
            _homeTileClient = new HomeTileClient(_http, auth);
            // The caches go in the order CacheManager's constructor takes them; the null slots
            // hold caches that Home never sets on the view model.
            _caches = new CacheManager(
                new HomeTileCache(_homeTileClient, handler),
                new LibraryCache(new LibraryClient(_http, auth), handler),
                new MyTagCache(new TagClient(_http, auth), handler),
                new RevitCategoryCache(new RevitCategoryClient(_http, auth), handler),
                new SavedSearchCache(new SavedSearchClient(_http, auth), handler),
                null,
                new AcadCategoryCache(new AcadCategoryService(_http, auth), handler),
                null, null);

            // The tiles are sent out of order (3, 1, 2), so a view sorted by Order shows
            // MyLibraries(1), Tags(2), SavedSearches(3), as the tests expect.
            _cms.Reply("GET /cms/HomeTile", "[" + Tile(_searchesTile, 3, "SavedSearches") + "," + Tile(_librariesTile, 1, "MyLibraries") + "," + Tile(_tagsTile, 2, "Tags") + "]");
            // Three libraries, two of whose names contain "Door", so the sub-view filter has
            // something to narrow.
            _cms.Reply("GET /cms/api/Library/my", "[{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Windows\"},{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Doors\"},{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Door hardware\"}]");
            _cms.Reply("GET /cms/api/v3/tags/my", "[{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"steel\"},{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"fire rated\"}]");
            // The saved search carries only a Name, which is the one field the sub-tile test
            // reads.
            _cms.Reply("GET /cms/api/v3/savedsearch", "[{\"Name\":\"My doors\"}]");
            // Drops the sign-in traffic, so each test's path assertions start from an empty list.
            _cms.Requests.Clear();
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// Builds one tile's JSON with IconName set to the type plus ".png": Tile(id, 1,
        /// "MyLibraries") gives Order 1 and "MyLibraries.png", which the header-image assertions
        /// read back.
        /// </summary>
        private static string Tile(Guid id, int order, string type)
            => "{\"Id\":\"" + id + "\",\"Order\":" + order + ",\"HomeTileType\":\"" + type + "\",\"IconName\":\"" + type + ".png\"}";

        /// <summary>The signed-in user, granted the given permissions (a CMS admin holds the admin permission).</summary>
        private IApplicationState App(bool admin, params string[] granted)
        {
            // Only the admin flag and the granted list vary between tests; the other constructor
            // arguments stay fixed.
            var user = new ActiveUser(Guid.NewGuid(), "me@example.com", "Me", admin, false, null, null,
                new UserPermissions { Granted = granted.ToList() });
            // Only the ActiveUser and EventHub getters get an answer and every other member
            // returns null; the hub is this test's own, so a test can subscribe to what the view
            // model raises.
            return Fake<IApplicationState>.Create(c => c.MethodName == "get_ActiveUser" ? user : c.MethodName == "get_EventHub" ? (object)_eventHub : null);
        }

        /// <summary>
        /// The role and feature permissions for tiles and sub tiles; tests grant all four together,
        /// while a user with the role permission alone gets no tiles.
        /// </summary>
        private static readonly string[] HomeTilePermissions =
        {
            Permissions.HomeTileRolePermission, Permissions.HomeSubTileRolePermission,
            Permissions.HomeTileFeaturePermission, Permissions.HomeSubTileFeaturePermission
        };

        /// <summary>
        /// The home screen as its constructor leaves it (the constructor cannot run under Mono: it makes the two views
        /// with WPF's CollectionViewSource): its caches, the sub tiles, a view over each (View), the commands on its
        /// own methods.
        /// </summary>
        private HomeViewModel Home(IApplicationState app)
        {
            // GetUninitializedObject runs no constructor or field initializer, so every field the
            // tested methods read must be set below, and any field left out stays null.
            var vm = (HomeViewModel)FormatterServices.GetUninitializedObject(typeof(HomeViewModel));
            vm.Cache = _caches;
            vm.App = app;
            // GetField returns null for a misspelled name, so a wrong field name makes SetField
            // throw a NullReferenceException instead of silently skipping the field.
            SetField(vm, "_homeTileCache", _caches.HomeTiles);
            SetField(vm, "_libraryCache", _caches.Libraries);
            SetField(vm, "_revitCategoryCache", _caches.RevitCategories);
            SetField(vm, "_acadCategoryCache", _caches.AcadCategories);
            SetField(vm, "_savedSearchCache", _caches.SavedSearches);
            SetField(vm, "_tagCache", _caches.Tags);
            SetField(vm, "_homeTileClient", _homeTileClient);
            // The same collection goes into the field and into the sub-tile view, so tiles the
            // view model adds appear in HomeSubTileView once it is refreshed.
            var subTiles = new ObservableRangeCollection<HomeSubTile>();
            SetField(vm, "_homeSubTiles", subTiles);
            // The view and command properties have no setters, so their backing fields are written
            // directly.
            SetField(vm, "<HomeTileView>k__BackingField", View.Over(_caches.HomeTiles));
            SetField(vm, "<HomeSubTileView>k__BackingField", View.Over(subTiles));
            // Each command wraps the view model's own private method, so executing it runs the
            // real handler.
            SetField(vm, "<OpenManagementPortalCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "OpenManagementPortal")));
            SetField(vm, "<DisplayHomeViewCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "DisplayHomeView")));
            SetField(vm, "<ExecuteHomeTileCommand>k__BackingField", new RelayCommand<HomeTile>(Method<Action<HomeTile>>(vm, "ExecuteHomeTile")));
            SetField(vm, "<ExecuteHomeSubTileCommand>k__BackingField", new RelayCommand<HomeSubTile>(Method<Action<HomeSubTile>>(vm, "ExecuteHomeSubTile")));
            SetField(vm, "<RefreshCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "Refresh")));
            return vm;
        }

        /// <summary>
        /// Single throws when the id is absent or repeated, so a test stops at once if the tile
        /// cache was not loaded.
        /// </summary>
        private HomeTile CachedTile(Guid id) => _caches.HomeTiles.Single(t => t.Id == id);

        /// <summary>
        /// Turns a view's items into text, using a sub tile's Name and any other item's
        /// HomeTileType; it enumerates what the view held at its last Refresh.
        /// </summary>
        private static List<string> Names(ICollectionView view) => view.Cast<object>().Select(o => o is HomeSubTile s ? s.Name : ((HomeTile)o).HomeTileType.ToString()).ToList();

        #region Loading the home screen

        [Fact]
        public async Task The_home_screen_loads_its_tiles_in_order_and_only_the_caches_the_user_is_permitted()
        {
            // The tile permissions plus libraries and tags, but not saved searches.
            var vm = Home(App(false, HomeTilePermissions.Concat(new[] { Permissions.LibrariesFeaturePermission, Permissions.TagsFeaturePermission }).ToArray()));

            await vm.InitializeViewModelAsync();

            // The query strings are cut off so that only paths are compared; the test expects the
            // tile request first and no saved-search request, because that permission is not
            // granted.
            Assert.Equal(new[] { "GET /cms/HomeTile", "GET /cms/api/Library/my", "GET /cms/api/v3/tags/my" }, _cms.Paths.Select(p => p.Split('?')[0]));
            Assert.Equal(new[] { "MyLibraries", "Tags", "SavedSearches" }, Names(vm.HomeTileView));
            Assert.Equal(HomeScreen.Home, vm.ActiveScreen);
            // Three libraries from the reply; the saved-search cache stays empty because it was
            // never requested.
            Assert.Equal(3, _caches.Libraries.Count);
            Assert.Empty(_caches.SavedSearches);
            // No tile chosen yet and no admin: the tiles cannot be managed, nor the portal opened.
            Assert.False(vm.CanManageHomeTile);
            Assert.False(vm.CanOpenManagementPortal);
        }

        [Fact]
        public async Task An_admin_may_open_the_portal_and_manage_the_tiles_and_a_user_without_home_tile_permissions_gets_no_tiles()
        {
            // An admin with nothing granted: the test expects the tile request and nothing more.
            var admin = Home(App(true));
            await admin.InitializeViewModelAsync();
            Assert.True(admin.CanOpenManagementPortal);
            Assert.True(admin.CanManageHomeTile);
            Assert.Equal(new[] { "GET /cms/HomeTile" }, _cms.Paths);

            // The second user in this test shares the same caches, so the tile cache is emptied
            // and the requests dropped to keep the first user's results out.
            _caches.HomeTiles.Clear();
            _cms.Requests.Clear();
            // Holds the role permission without the other three tile permissions, so the test
            // expects no tiles and only the saved-search request.
            var user = Home(App(false, Permissions.HomeTileRolePermission, Permissions.SavedSearchFeaturePermission));
            await user.InitializeViewModelAsync();
            Assert.Equal(new[] { "GET /cms/api/v3/savedsearch" }, _cms.Paths.Select(p => p.Split('?')[0]));
            Assert.Empty(user.HomeTileView.Cast<object>());
            Assert.False(user.CanManageHomeTile);
        }

        #endregion

        #region Tiles and sub tiles

        [Fact]
        public async Task Executing_a_tile_shows_its_sub_view_from_the_cache_sorted_and_filtered_by_name()
        {
            var vm = Home(App(false, HomeTilePermissions.Concat(new[] { Permissions.LibrariesFeaturePermission, Permissions.TagsFeaturePermission }).ToArray()));
            await vm.InitializeViewModelAsync();

            vm.ExecuteHomeTileCommand.Execute(CachedTile(_librariesTile));

            Assert.Equal(HomeScreen.MyLibraries, vm.ActiveScreen);
            Assert.Equal("Libraries", vm.Header);
            Assert.Equal("MyLibraries.png", vm.HeaderImageSource);
            // Every library from the cache, in the view's name order, each carrying the tile's
            // type.
            Assert.Equal(new[] { "Door hardware", "Doors", "Windows" }, Names(vm.HomeSubTileView));
            Assert.All(vm.HomeSubTileView.Cast<HomeSubTile>(), s => Assert.Equal(HomeTileType.MyLibraries, s.Type));

            // Every word must be in the name, in any case; each library is tested by itself.
            vm.HomeSubTileFilterText = "DOOR";
            Assert.Equal(new[] { "Door hardware", "Doors" }, Names(vm.HomeSubTileView));
            // "Doors" contains "door" but not "hard", so only "Door hardware" keeps both words.
            vm.HomeSubTileFilterText = "door hard";
            Assert.Equal(new[] { "Door hardware" }, Names(vm.HomeSubTileView));
        }

        [Fact]
        public async Task A_tile_opens_its_sub_view_only_from_the_home_screen_and_going_home_empties_it()
        {
            var vm = Home(App(false, HomeTilePermissions.Concat(new[] { Permissions.LibrariesFeaturePermission, Permissions.TagsFeaturePermission }).ToArray()));
            await vm.InitializeViewModelAsync();

            vm.ExecuteHomeTileCommand.Execute(CachedTile(_tagsTile));
            Assert.Equal(HomeScreen.Tags, vm.ActiveScreen);
            Assert.Equal(new[] { "fire rated", "steel" }, Names(vm.HomeSubTileView));

            // From a sub view, another tile changes nothing but the header image.
            vm.ExecuteHomeTileCommand.Execute(CachedTile(_librariesTile));
            Assert.Equal(HomeScreen.Tags, vm.ActiveScreen);
            Assert.Equal("MyLibraries.png", vm.HeaderImageSource);

            vm.DisplayHomeViewCommand.Execute(null);
            Assert.Equal(HomeScreen.Home, vm.ActiveScreen);
            // Going home clears the header and the sub tiles together.
            Assert.Null(vm.Header);
            Assert.Empty(vm.HomeSubTileView.Cast<object>());
        }

        [Fact]
        public async Task Executing_a_sub_tile_hands_it_to_the_search_screen_through_the_event_hub()
        {
            var vm = Home(App(false, HomeTilePermissions.Concat(new[] { Permissions.SavedSearchFeaturePermission }).ToArray()));
            await vm.InitializeViewModelAsync();
            // The saved-search tile is opened first, because sub tiles exist only after a tile has
            // run.
            vm.ExecuteHomeTileCommand.Execute(CachedTile(_searchesTile));
            var searches = new List<HomeSubTile>();
            // Subscribing after the tile has opened records only the sub-tile execution, and the
            // handler checks that the sender is the view model itself.
            _eventHub.HomeSubTileSelectionChanged += (sender, subTile) => { Assert.Same(vm, sender); searches.Add(subTile); };

            var mySearch = vm.HomeSubTileView.Cast<HomeSubTile>().Single();
            vm.ExecuteHomeSubTileCommand.Execute(mySearch);

            Assert.Same(mySearch, searches.Single());
            // The sub tile's Value holds the SavedSearch object from the cache.
            Assert.Equal("My doors", ((SavedSearch)searches[0].Value).Name);
        }

        #endregion

        #region Refresh

        [Fact]
        public async Task Refresh_reloads_the_cache_and_the_sub_tiles_of_the_sub_view_shown_and_on_the_home_screen_goes_home()
        {
            var vm = Home(App(false, HomeTilePermissions.Concat(new[] { Permissions.LibrariesFeaturePermission }).ToArray()));
            await vm.InitializeViewModelAsync();
            vm.ExecuteHomeTileCommand.Execute(CachedTile(_librariesTile));
            _cms.Requests.Clear();
            // Replaces the library route's reply, so the reload can be told apart from the first
            // load by the name "Stairs".
            _cms.Reply("GET /cms/api/Library/my", "[{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Stairs\"}]");

            vm.RefreshCommand.Execute(null);
            // Refresh finishes after the command returns, so the test polls until the cache holds
            // the single new library.
            await Until(() => _caches.Libraries.Count == 1);

            Assert.Equal(new[] { "GET /cms/api/Library/my" }, _cms.Paths);
            Assert.Equal("Stairs", _caches.Libraries.Single().Name);
            Assert.Equal(HomeScreen.MyLibraries, vm.ActiveScreen);
            Assert.Equal(new[] { "Stairs" }, Names(vm.HomeSubTileView));

            // On the home screen, refresh shows the home view again without asking the server.
            vm.DisplayHomeViewCommand.Execute(null);
            // A filter set on the home screen, which the test expects refresh to reset to null.
            vm.HomeSubTileFilterText = "x";
            _cms.Requests.Clear();
            vm.RefreshCommand.Execute(null);
            Assert.Null(vm.HomeSubTileFilterText);
            Assert.Empty(_cms.Paths);
        }

        #endregion

        #region Management portal

        [Fact]
        public void Opening_the_management_portal_hands_its_address_to_the_system_and_logs_a_failure_to_open_it()
        {
            // Process.Start opens the portal's address with the system's default handler; Mono here has none
            // (no xdg-open), so the start fails: the failure is written to the program's log and goes no further.
            var log = Logger.CurrentLogFilePath;
            // The log may already hold text from earlier runs, so only what is appended after this
            // length is checked.
            var before = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            var vm = Home(App(true));

            vm.OpenManagementPortalCommand.Execute(null);

            var written = File.ReadAllText(log).Substring(before);
            Assert.Contains("Win32Exception", written);
            Assert.Contains(TELBEZO.Hive.Cms.Shared.Localization.Notifications.Message_Error_Planned, written);
        }

        #endregion

        #region Configure home

        /// <summary>The configure-home dialog as its constructor leaves it (its tile view is WPF's), on the loaded tile cache.</summary>
        private async Task<ConfigureHomeViewModel> ConfigureHome()
        {
            // The dialog lists tiles from the cache, so the cache is loaded first and that load
            // request is then dropped.
            await _caches.HomeTiles.RefreshAsync();
            _cms.Requests.Clear();
            var vm = (ConfigureHomeViewModel)FormatterServices.GetUninitializedObject(typeof(ConfigureHomeViewModel));
            SetField(vm, "_homeTileCache", _caches.HomeTiles);
            SetField(vm, "_homeTileClient", _homeTileClient);
            // The dialog's working list starts empty and InitializeViewModelAsync fills it from
            // the cache.
            SetField(vm, "_homeTiles", new ObservableRangeCollection<HomeTile>());
            SetField(vm, "<MoveUpHomeTileCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "MoveUpHomeTile")));
            SetField(vm, "<MoveDownHomeTileCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "MoveDownHomeTile")));
            SetField(vm, "<SaveConfigurationCommand>k__BackingField", new RelayCommand(Method<Action>(vm, "SaveConfiguration")));
            await vm.InitializeViewModelAsync();
            return vm;
        }

        /// <summary>
        /// Reads the dialog's private working list rather than the cache, so moves show up before
        /// anything is saved.
        /// </summary>
        private static List<string> Listed(ConfigureHomeViewModel vm)
            => ((IEnumerable<HomeTile>)GetField(vm, "_homeTiles")).Select(t => t.HomeTileType.ToString()).ToList();

        [Fact]
        public async Task Configure_home_moves_a_tile_and_saves_the_changed_orders_with_PUT_HomeTile_id()
        {
            var vm = await ConfigureHome();
            Assert.Equal(new[] { "MyLibraries", "Tags", "SavedSearches" }, Listed(vm));

            // SavedSearches sits third; moving it up puts it second, ahead of Tags.
            vm.SelectedHomeTile = CachedTile(_searchesTile);
            vm.MoveUpHomeTileCommand.Execute(null);
            Assert.Equal(new[] { "MyLibraries", "SavedSearches", "Tags" }, Listed(vm));
            // Moving alone saves nothing.
            Assert.Empty(_cms.Paths);
            // The cached Order stays 3 until the configuration is saved.
            Assert.Equal(3, CachedTile(_searchesTile).Order);

            vm.SaveConfigurationCommand.Execute(null);
            // Saving finishes asynchronously; DialogResult becomes true once it is done.
            await Until(() => vm.DialogResult == true);

            // The two PUTs may arrive in either order, so the SavedSearches one is sorted first:
            // it carries Order 2, Tags carries Order 3, and MyLibraries keeps Order 1 and gets no
            // PUT.
            var puts = _cms.Requests.OrderBy(r => r.PathAndQuery == "/cms/HomeTile/" + _searchesTile ? 0 : 1).ToList();
            Assert.Equal(new[] { "PUT /cms/HomeTile/" + _searchesTile, "PUT /cms/HomeTile/" + _tagsTile }, puts.Select(r => r.Method + " " + r.PathAndQuery));
            Assert.Contains("\"Order\":2", puts[0].Body);
            Assert.Contains("\"Order\":3", puts[1].Body);
            // After saving, the cache holds the new order: libraries 1, searches 2, tags 3.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { _librariesTile, _searchesTile, _tagsTile }.Select(id => CachedTile(id).Order));
            Assert.False(vm.Canceled);
        }

        [Fact]
        public async Task Configure_home_moves_no_tile_past_the_ends_and_saving_an_unchanged_order_sends_nothing()
        {
            var vm = await ConfigureHome();

            // Moving the first tile up, the last tile down, or moving with nothing selected each
            // leaves the list as it was.
            vm.SelectedHomeTile = CachedTile(_librariesTile);
            vm.MoveUpHomeTileCommand.Execute(null);
            vm.SelectedHomeTile = CachedTile(_searchesTile);
            vm.MoveDownHomeTileCommand.Execute(null);
            vm.SelectedHomeTile = null;
            vm.MoveDownHomeTileCommand.Execute(null);
            Assert.Equal(new[] { "MyLibraries", "Tags", "SavedSearches" }, Listed(vm));

            // Down and up again: the same order, nothing to save.
            vm.SelectedHomeTile = CachedTile(_librariesTile);
            vm.MoveDownHomeTileCommand.Execute(null);
            vm.MoveUpHomeTileCommand.Execute(null);
            vm.SaveConfigurationCommand.Execute(null);
            // Saving completes and sets DialogResult even when there is nothing to send.
            await Until(() => vm.DialogResult == true);
            Assert.Empty(_cms.Paths);
        }

        #endregion

        /// <summary>
        /// Binds a delegate of type T to a private instance method of target; a wrong name makes
        /// GetMethod return null, and CreateDelegate then throws.
        /// </summary>
        private static T Method<T>(object target, string name) where T : class
            => (T)(object)Delegate.CreateDelegate(typeof(T), target, target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance));

        private static void SetField(object target, string name, object value)
            => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        private static object GetField(object target, string name)
            => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        private static async Task Until(Func<bool> done)
        {
            // At most 200 checks 25 ms apart (about five seconds); the final assertion runs done
            // once more, so a timeout fails with the message.
            for (int i = 0; i < 200 && !done(); i++)
                await Task.Delay(25);
            Assert.True(done(), "the command did not finish");
        }

        /// <summary>
        /// A collection view over a list in place of WPF's (which Mono lacks): it lists the items its Filter kept,
        /// sorted by the properties its SortDescriptions name, when it was last refreshed.
        /// </summary>
        private static class View
        {
            /// <summary>
            /// Each call to Over captures its own sort list, filter and snapshot, and the fake
            /// answers calls by member name.
            /// </summary>
            public static ICollectionView Over(IEnumerable source)
            {
                var sorts = new SortDescriptionCollection();
                Predicate<object> filter = null;
                List<object> shown = new List<object>();
                return Fake<ICollectionView>.Create(c =>
                {
                    switch (c.MethodName)
                    {
                        case "get_SortDescriptions": return sorts;
                        case "get_Filter": return filter;
                        case "set_Filter": filter = (Predicate<object>)c.Args[0]; return null;
                        case "get_SourceCollection": return source;
                        case "Refresh":
                            // Refresh takes a snapshot of the source: the filter is applied first
                            // (a null filter keeps every item), then the sort.
                            IEnumerable<object> items = source.Cast<object>().Where(o => filter == null || filter(o)).ToList();
                            // OrderBy is stable, so sorting by the last description first and the
                            // first description last makes the first one the primary key; for
                            // sorts (Order, Name), items are ordered by Order, and ties keep their
                            // Name order.
                            foreach (var sort in sorts.Reverse())
                                items = items.OrderBy(o => o.GetType().GetProperty(sort.PropertyName).GetValue(o)).ToList();
                            shown = items.ToList();
                            return null;
                        // Enumerating returns the last snapshot, so changes to the source appear
                        // only after the next Refresh.
                        case "GetEnumerator": return shown.GetEnumerator();
                        default: return null;
                    }
                });
            }
        }
    }
}
