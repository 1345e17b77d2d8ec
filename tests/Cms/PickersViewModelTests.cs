using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The search bar and the filter pickers of HIVE CMS through their view models, on the
    /// program's caches and clients over a CMS server stood in by a TestServer: suggestions while typing (the content
    /// client's suggest) and the recent searches; each picker listing its items from its cache and keeping the
    /// user's checks. The view models' constructors cannot run under Mono (the picker base builds its list view with
    /// WPF's CollectionViewSource, the search bar its suggestion view with CollectionViewSource.GetDefaultView), so
    /// they are made as those constructors leave them.
    /// </summary>
    public class PickersViewModelTests : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly AuthenticationTools _auth;

        public PickersViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            _auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            _auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _cms.Requests.Clear();
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        private string Path(int i) => _cms.Requests[i].Method + " " + _cms.Requests[i].PathAndQuery;

        private static readonly IExceptionHandler NoHandler = Fake<IExceptionHandler>.Create(c => null);

        /// <summary>
        /// The cache refreshed from the server's reply, as the program fills it.
        /// </summary>
        private async Task<T> Refreshed<T, S>(T cache, string reply) where T : CacheBase<S>
        {
            _cms.Reply(reply);
            await cache.RefreshAsync();
            return cache;
        }

        #region Pickers

        /// <summary>
        /// The picker as its constructor leaves it: its item list, its cache, its commands, and the items listed
        /// (PopulateItems, which the constructor calls); its list view (a WPF collection view) is a stand-in.
        /// </summary>
        private static TVm Picker<TVm, S>(ICache<S> cache) where TVm : ItemSelectorViewModelBase<CheckableDataItem<S>, S>
        {
            var vm = (TVm)FormatterServices.GetUninitializedObject(typeof(TVm));
            var b = typeof(ItemSelectorViewModelBase<CheckableDataItem<S>, S>);
            b.GetField("Items", Any).SetValue(vm, new ObservableRangeCollection<CheckableDataItem<S>>());
            b.GetField("_cache", Any).SetValue(vm, cache);
            b.GetField("_itemsView", Any).SetValue(vm, Fake<ICollectionView>.Create(c => null));
            b.GetField("_refreshItemsCommand", Any).SetValue(vm, new RelayCommand((Action)Delegate.CreateDelegate(typeof(Action), vm, b.GetMethod("Refresh", Any))));
            b.GetField("_createItemCommand", Any).SetValue(vm, new RelayCommand((Action)Delegate.CreateDelegate(typeof(Action), vm, b.GetMethod("CreateItem", Any)), () => vm.CanCreateItem));
            b.GetField("_toggleCheckAllFilesCommand", Any).SetValue(vm, new RelayCommand<bool>(vm.ToggleCheckAllItems));
            typeof(TVm).GetMethod("PopulateItems", Any).Invoke(vm, null);
            return vm;
        }

        private static List<CheckableDataItem<S>> Items<S>(ItemSelectorViewModelBase<CheckableDataItem<S>, S> vm)
            => ((IEnumerable<CheckableDataItem<S>>)typeof(ItemSelectorViewModelBase<CheckableDataItem<S>, S>).GetField("Items", Any).GetValue(vm)).ToList();

        private static string[] Texts<S>(ItemSelectorViewModelBase<CheckableDataItem<S>, S> vm) => Items(vm).Select(i => i.Text).ToArray();

        private static string[] Checked<S>(ItemSelectorViewModelBase<CheckableDataItem<S>, S> vm) => vm.CheckedItems.Select(i => i.Text).ToArray();

        private T Client<T>() => (T)Activator.CreateInstance(typeof(T), _http, _auth);

        [Fact]
        public async Task A_picker_lists_its_cache_and_keeps_the_users_checks_when_it_is_refreshed()
        {
            var cache = await Refreshed<RevitCategoryCache, RevitCategory>(new RevitCategoryCache(Client<RevitCategoryClient>(), NoHandler),
                "[{\"Id\":2,\"Name\":\"Walls\"},{\"Id\":1,\"Name\":\"Doors\"},{\"Id\":3,\"Name\":\"\"},{\"Id\":4,\"Name\":\"Windows\"}]");
            Assert.Equal("GET /cms/api/Revit/Categories/", Path(0));
            var vm = Picker<RevitCategorySelectorViewModel, RevitCategory>(cache);

            // Listed by name; a category without a name is left out.
            Assert.Equal(new[] { "Doors", "Walls", "Windows" }, Texts(vm));

            // The user's selection (by id) is what the picker hands on; nothing checked hands on all.
            Assert.Equal(new[] { "Doors", "Walls", "Windows" }, vm.CheckedOrAllDataItems.Select(c => c.Name));
            vm.Select(new[] { 1, 4 });
            Assert.Equal(new[] { "Doors", "Windows" }, vm.CheckedDataItems.Select(c => c.Name));

            // The cache reloads (new copies, one category more) and the picker's refresh lists it anew: no item
            // twice, the same categories checked, and the summary names them.
            await Refreshed<RevitCategoryCache, RevitCategory>(cache, "[{\"Id\":1,\"Name\":\"Doors\"},{\"Id\":2,\"Name\":\"Walls\"},{\"Id\":4,\"Name\":\"Windows\"},{\"Id\":5,\"Name\":\"Floors\"}]");
            vm.RefreshItemsCommand.Execute(null);
            Assert.Equal(new[] { "Doors", "Floors", "Walls", "Windows" }, Texts(vm));
            Assert.Equal(new[] { "Doors", "Windows" }, Checked(vm));
            Assert.Equal("Doors + 1 other(s)", vm.DisplayText);

            // Select adds to the checks; checking all and then none goes through the picker's toggle.
            vm.Select(new[] { 2 });
            Assert.Equal(new[] { "Doors", "Walls", "Windows" }, Checked(vm));
            vm.ToggleCheckAllItemsCommand.Execute(true);
            Assert.Equal(4, vm.CheckedItems.Count());
            vm.ToggleCheckAllItemsCommand.Execute(false);
            Assert.Empty(vm.CheckedItems);
            vm.RefreshItemsCommand.Execute(null);
            Assert.Null(vm.DisplayText);

            // A failed reload keeps the cache, so the picker still lists the categories.
            _cms.Reply("{\"Message\":\"down\"}", 500);
            await cache.RefreshAsync();
            vm.RefreshItemsCommand.Execute(null);
            Assert.Equal(4, Items(vm).Count);
        }

        [Fact]
        public async Task Each_picker_lists_the_items_of_its_own_source_and_selects_them()
        {
            // AutoCAD categories (GET api/acadcategory/), by name, selected exactly by id.
            var acad = Picker<AcadCategorySelectorViewModel, AcadCategory>(await Refreshed<AcadCategoryCache, AcadCategory>(
                new AcadCategoryCache(Client<AcadCategoryService>(), NoHandler), "[{\"Id\":1,\"Name\":\"Symbols\"},{\"Id\":2,\"Name\":\"Blocks\"}]"));
            Assert.Equal(new[] { "Blocks", "Symbols" }, Texts(acad));
            acad.Select(new[] { 1 });
            Assert.Equal(new[] { "Symbols" }, Checked(acad));
            acad.Select(new[] { 2 });
            Assert.Equal(new[] { "Blocks" }, Checked(acad));

            // File extensions (GET api/fileextension/): shown without " Files", a name without it as it is; selected
            // by id or by the full name.
            var extensions = Picker<FileExtensionSelectorViewModel, IntIdName>(await Refreshed<FileExtensionCache, IntIdName>(
                new FileExtensionCache(Client<FileExtensionClient>(), NoHandler), "[\"RFA Files\",\"DWG Files\",\"ifc\"]"));
            Assert.Equal("GET /api/fileextension/", Path(1));
            Assert.Equal(new[] { "DWG", "ifc", "RFA" }, Texts(extensions));
            extensions.Select(new[] { "DWG Files", "ifc" });
            Assert.Equal(new[] { "DWG", "ifc" }, Checked(extensions));
            extensions.Select(new[] { 1 });
            Assert.Equal(new[] { "RFA" }, Checked(extensions));

            // Display units: the unit systems; selecting some unchecks the others.
            var units = Picker<DisplayUnitSelectorViewModel, IntIdName>(null);
            Assert.Equal(new[] { "Imperial", "Metric" }, Texts(units));
            units.Select(new[] { DisplayUnit.Metric });
            units.Select(new[] { DisplayUnit.Imperial });
            Assert.Equal(new[] { "Imperial" }, Checked(units));

            // Revit family hosts (GET api/revitfamilyhost/) in their order.
            var hosts = Picker<RevitFamilyHostSelectorViewModel, RevitFamilyHost>(await Refreshed<RevitFamilyHostCache, RevitFamilyHost>(
                new RevitFamilyHostCache(Client<RevitFamilyHostClient>(), NoHandler), "[{\"Id\":7,\"Name\":\"Wall\",\"Order\":2},{\"Id\":8,\"Name\":\"Floor\",\"Order\":1}]"));
            Assert.Equal("GET /api/revitfamilyhost/", Path(2));
            Assert.Equal(new[] { "Floor", "Wall" }, Texts(hosts));
            hosts.Select(new[] { 7 });
            Assert.Equal(new[] { "Wall" }, Checked(hosts));

            // Tags (GET api/v3/tags/my): selected by id; with creating on, the text typed in the filter becomes a
            // new checked tag.
            var tagA = Guid.NewGuid();
            var tags = Picker<TagSelectorViewModel, MyTag>(await Refreshed<MyTagCache, MyTag>(new MyTagCache(Client<TagClient>(), NoHandler),
                "[{\"Id\":\"" + tagA + "\",\"Name\":\"doors\"},{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"steel\"}]"));
            Assert.Equal("GET /cms/api/v3/tags/my", Path(3));
            Assert.Equal(new[] { "doors", "steel" }, Texts(tags));
            tags.Select(new[] { tagA, Guid.NewGuid() });
            Assert.Equal(new[] { "doors" }, Checked(tags));
            tags.Configure(false);
            Assert.False(tags.CreateItemCommand.CanExecute(null));
            tags.Configure(true);
            tags.ItemFilterText = "fire rated";
            tags.CreateItemCommand.Execute(null);
            Assert.Equal(new[] { "doors", "fire rated" }, Checked(tags));
            Assert.Equal(string.Empty, tags.ItemFilterText);
            Assert.Equal("doors + 1 other(s)", tags.DisplayText);
        }

        [Fact]
        public async Task The_library_picker_lists_the_users_libraries_by_role_and_organization()
        {
            Guid org1 = Guid.NewGuid(), org2 = Guid.NewGuid(), lib1 = Guid.NewGuid(), lib2 = Guid.NewGuid(), lib3 = Guid.NewGuid();
            string Lib(Guid id, string name, string role, Guid org) => "{\"Id\":\"" + id + "\",\"Name\":\"" + name + "\",\"Role\":\"" + role + "\",\"Organization\":{\"Id\":\"" + org + "\",\"Name\":\"O\"}}";
            var cache = await Refreshed<LibraryCache, MyLibrary>(new LibraryCache(Client<LibraryClient>(), NoHandler),
                "[" + Lib(lib1, "Structure", "Viewer", org1) + "," + Lib(lib2, "Architecture", "Administrator", org1) + "," + Lib(lib3, "MEP", "Editor", org2) + "]");
            Assert.Equal("GET /cms/api/Library/my", Path(0));
            var vm = Picker<LibrarySelectorViewModel, MyLibrary>(cache);
            Assert.Equal(new[] { "Architecture", "MEP", "Structure" }, Texts(vm));

            vm.Select(new[] { lib1, lib3 });
            Assert.Equal(new[] { "MEP", "Structure" }, Checked(vm));
            Assert.Equal("MEP + 1 other(s)", vm.DisplayText);

            // Only the libraries the user administers.
            vm.Configure("All libraries", true, LibraryRole.Administrator);
            Assert.Equal(new[] { "Architecture" }, Texts(vm));
            Assert.Equal("All libraries", vm.DisplayText);
            Assert.True(vm.CanCreateItem);

            // One organization's libraries, of any role; checks of libraries no longer listed are not kept.
            vm.FilterByOrganizationId(org1);
            Assert.Equal(new[] { "Architecture", "Structure" }, Texts(vm));
            Assert.Empty(vm.CheckedItems);
            vm.Select(new[] { lib1 });
            vm.RefreshItemsCommand.Execute(null);
            Assert.Equal(new[] { "Structure" }, Checked(vm));
        }

        #endregion

        #region Search bar

        private sealed class SuggestionView
        {
            public object Current;
        }

        /// <summary>
        /// The search bar as its constructor leaves it, on the content client of the TestServer, with the library
        /// picker given; the suggestion view (a WPF collection view in the program) is a stand-in whose current item
        /// is the highlighted suggestion.
        /// </summary>
        private SearchBarViewModel SearchBar(SuggestionView view, LibrarySelectorViewModel libraries = null, IExceptionHandler handler = null)
        {
            var vm = (SearchBarViewModel)FormatterServices.GetUninitializedObject(typeof(SearchBarViewModel));
            var t = typeof(SearchBarViewModel);
            t.GetField("_contentClient", Any).SetValue(vm, new ContentClient(_http, _auth));
            t.GetField("_recentlySearchedItems", Any).SetValue(vm, new List<SearchSuggestionItem>());
            t.GetField("<SearchSuggestionItems>k__BackingField", Any).SetValue(vm, new ObservableRangeCollection<SearchSuggestionItem> { Capacity = 5 });
            t.GetField("<SearchSuggestionView>k__BackingField", Any).SetValue(vm, Fake<ICollectionView>.Create(c => c.MethodName == "get_CurrentItem" ? view.Current : null));
            t.GetField("<LibrarySelectorViewModel>k__BackingField", Any).SetValue(vm, libraries);
            t.GetField("<SearchContentCommand>k__BackingField", Any).SetValue(vm, new RelayCommand(() => vm.PerformSearch(false)));
            vm.ExceptionHandler = handler;
            return vm;
        }

        private static List<SearchSuggestionItem> Suggestions(SearchBarViewModel vm)
            => ((IEnumerable<SearchSuggestionItem>)typeof(SearchBarViewModel).GetProperty("SearchSuggestionItems", Any).GetValue(vm)).ToList();

        [Fact]
        public async Task Typing_a_query_suggests_contents_of_the_checked_libraries_and_picking_one_searches_it()
        {
            var library = Guid.NewGuid();
            var libraries = Picker<LibrarySelectorViewModel, MyLibrary>(new LibraryCache(null, NoHandler) { new MyLibrary { Id = library, Name = "Doors" }, new MyLibrary { Id = Guid.NewGuid(), Name = "Walls" } });
            libraries.Select(new[] { library });
            var view = new SuggestionView();
            var vm = SearchBar(view, libraries);
            SearchSuggestionItem selected = null;
            string searched = null;
            vm.SearchSuggestedItemSelected += (s, e) => selected = e;
            vm.OnSearch += (s, e) => searched = e;

            vm.Query = "door";
            _cms.Reply("{\"Contents\":[{\"Name\":\"Door A\"},{\"Name\":\"Door B\"}]}");
            await vm.SuggestAsync();

            Assert.Equal("POST /cms/api/v3/content/search/suggest", Path(0));
            var body = JObject.Parse(_cms.Requests[0].Body);
            Assert.Equal("door", (string)body["Name"]);
            Assert.Equal(new[] { library.ToString() }, body["LibraryIds"].Select(i => (string)i));
            Assert.Equal(new[] { "Door A", "Door B" }, Suggestions(vm).Select(s => s.Name));
            Assert.All(Suggestions(vm), s => Assert.Equal(SearchSuggestionType.Content, s.Type));

            // The user highlights a suggestion and presses Enter: it becomes the query and a recent search, and is
            // searched for.
            vm.IsSuggestionVisible = true;
            view.Current = Suggestions(vm)[1];
            vm.PopulateSearchQueryFromSuggestionPopup();
            await vm.PerformSearch(false);
            Assert.Equal("Door B", vm.Query);
            Assert.Equal("Door B", selected.Name);
            Assert.Equal("Door B", searched);
            Assert.False(vm.IsSuggestionVisible);

            // Nothing highlighted: the typed query stays; an empty search asks for no text.
            view.Current = null;
            vm.Query = "window";
            vm.PopulateSearchQueryFromSuggestionPopup();
            Assert.Equal("window", vm.Query);
            vm.SearchContentCommand.Execute(null);
            Assert.Equal("window", searched);
            await vm.PerformSearch(true);
            Assert.Equal(string.Empty, searched);

            // The next query's suggestions follow the recent search until the server answers; the contents
            // replace them.
            _cms.Reply("{\"Contents\":[{\"Name\":\"Window\"}]}");
            await vm.SuggestAsync();
            Assert.Equal(new[] { "Window" }, Suggestions(vm).Select(s => s.Name));
        }

        [Fact]
        public async Task Clearing_the_query_shows_the_recent_searches_without_asking_the_server()
        {
            var vm = SearchBar(new SuggestionView());
            Assert.False(vm.IsValidSearchQuery());
            for (var i = 1; i <= 6; i++)
                vm.SearchSuggested(new SearchSuggestionItem("q" + i, SearchSuggestionType.Content, "q" + i));

            vm.Query = "  ";
            Assert.False(vm.IsValidSearchQuery());
            vm.Query = "door";
            Assert.True(vm.IsValidSearchQuery());
            vm.ClearSearchQuery();

            Assert.Equal(string.Empty, vm.Query);
            Assert.True(vm.IsSuggestionVisible);
            Assert.Empty(_cms.Requests);
            // Most recent first, at most five, as recent searches.
            Assert.Equal(new[] { "q6", "q5", "q4", "q3", "q2" }, Suggestions(vm).Select(s => s.Name));
            Assert.All(Suggestions(vm), s => Assert.Equal(SearchSuggestionType.RecentSearch, s.Type));

            // Picking a recent search moves it to the front instead of listing it twice.
            vm.SearchSuggested(Suggestions(vm)[2]);
            await vm.SuggestAsync();
            Assert.Equal(new[] { "q4", "q6", "q5", "q3", "q2" }, Suggestions(vm).Select(s => s.Name));
        }

        [Fact]
        public async Task A_failed_suggestion_lookup_is_logged_and_leaves_the_recent_searches()
        {
            var logged = new List<Exception>();
            var handler = Fake<IExceptionHandler>.Create(c => { if (c.MethodName == "Log") lock (logged) logged.Add((Exception)c.Args[0]); return null; });
            var vm = SearchBar(new SuggestionView(), handler: handler);
            vm.SearchSuggested(new SearchSuggestionItem("door", SearchSuggestionType.Content, "door"));

            vm.Query = "win";
            _cms.Reply("{\"Message\":\"down\"}", 500);
            vm.GetSearchSuggestions();
            for (var i = 0; i < 100 && logged.Count == 0; i++)
                await Task.Delay(50);

            Assert.Single(logged);
            Assert.Equal("POST /cms/api/v3/content/search/suggest", Path(0));
            Assert.Equal(new[] { "door" }, Suggestions(vm).Select(s => s.Name));
            Assert.False(vm.IsSuggestionVisible);

            // A reply without contents suggests nothing.
            _cms.Reply("{}");
            await vm.SuggestAsync();
            Assert.Empty(Suggestions(vm));
        }

        #endregion
    }
}
