/*
 * Drives the search results screen end to end against an in-process HTTP server that records every
 * request and answers with the reply set last. Each test builds the screen with Screen(). Screen()
 * wires a filter pane and a details pane made by reflection, plus recording fakes whose callbacks
 * append to _opened, _handled and _shown. Searches start by invoking the handlers captured when
 * the screen subscribes to the bar's OnSearch and the hub's HomeSubTileSelectionChanged, so
 * Screen() must run before _onSearch or _onSubTile is used. Commands run asynchronously, so tests
 * poll with Until and Free before asserting or issuing the next command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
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
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The search results screen of HIVE CMS through
    /// SearchContentViewModel as the program joins it: the search bar's search and the home screen's sub tiles run the
    /// search of the filter pane (FilterContentViewModel) over the content client, whose CMS server is a TestServer;
    /// the selection loads the details pane (ContentDetailsViewModel); its commands open content (the content opener),
    /// mark/remove favourites, assign/remove libraries and tags and delete content; its results are paged (load more,
    /// reload), the chosen contents' files downloaded (the program's content file provider), a preview image reverted and
    /// the details pane shown. The search bar, the event hub, the
    /// content opener and the exception handler are stand-ins that record what they are handed; the pane's pickers and
    /// the details pane are made as their constructors leave them (those constructors build WPF collection views,
    /// which cannot run under Mono).
    /// </summary>
    public class SearchViewModelTests : IDisposable
    {
        /// <summary>
        /// Reaches public and private instance members; the reflection helpers below use it to fill
        /// fields and call methods that the view models do not expose.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// xUnit makes a new instance of this class for each fact, so every test gets its own
        /// server, ids and recording lists; Dispose releases them.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;

        /// <summary>
        /// Fresh ids per test, placed both in the pane's caches and in the server replies, so
        /// request bodies can be compared against them (TagIds, LibraryIds, content paths).
        /// </summary>
        private readonly Guid _steel = Guid.NewGuid(), _library = Guid.NewGuid();
        private readonly Guid _door = Guid.NewGuid(), _window = Guid.NewGuid();

        /// <summary>
        /// Set when a screen subscribes, and null before Screen() runs; a later Screen() call
        /// overwrites them, so only the most recently built screen receives searches and sub tiles.
        /// </summary>
        private EventHandler<string> _onSearch;
        private EventHandler<HomeSubTile> _onSubTile;
        /// <summary>
        /// Each entry is the opened content's name followed by the opener's three other arguments,
        /// space-separated.
        /// </summary>
        private readonly List<string> _opened = new List<string>();
        private readonly List<string> _handled = new List<string>();
        private readonly List<string> _shown = new List<string>();
        /// <summary>
        /// When non-null, the opener returns a task faulted with this exception instead of
        /// recording the call.
        /// </summary>
        private Exception _openFails;

        public SearchViewModelTests()
        {
            // The server's base URI ends in "api"; cutting those three characters leaves the root.
            // The HTTP client then gets root + "cms", which is why every asserted path begins
            // "/cms/api/".
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // Signs in synchronously against the same server before any test runs, so the content
            // client already holds the sign-in result.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            // Drops the sign-in traffic so that request lists in the tests hold only what the
            // screen sends.
            _cms.Requests.Clear();
            // Only the content client is supplied; every other client slot of HiveCmsClient is
            // passed null.
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            // The HTTP client is disposed before the server it talks to.
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// Answers every call with null; handed to the pane's caches, whose error reporting these
        /// tests never inspect.
        /// </summary>
        private static readonly IExceptionHandler NoHandler = Fake<IExceptionHandler>.Create(c => null);

        /// <summary>The screen as the program makes it, on the filter pane, the details pane and the stand-ins.</summary>
        private SearchContentViewModel Screen()
        {
            // Ignores every call except OpenAsync. When _openFails is set, it returns that failure
            // as a faulted task so the screen's error path runs; otherwise it records the call and
            // completes at once.
            var opener = Fake<IContentOpener>.Create(c =>
            {
                if (c.MethodName != "OpenAsync") return null;
                if (_openFails != null) return Task.FromException(_openFails);
                _opened.Add(((Content)c.Args[0]).Name + " " + c.Args[1] + " " + c.Args[2] + " " + c.Args[3]);
                return Task.CompletedTask;
            });
            // "add_OnSearch" is the event's add accessor, so this captures the handler the screen
            // attaches and lets a test raise a search directly.
            var bar = Fake<ISearchBarViewModel>.Create(c => { if (c.MethodName == "add_OnSearch") _onSearch = (EventHandler<string>)c.Args[0]; return null; });
            // Captures the screen's sub tile handler the same way through the event's add
            // accessor.
            var hub = Fake<IEventHub>.Create(c => { if (c.MethodName == "add_HomeSubTileSelectionChanged") _onSubTile = (EventHandler<HomeSubTile>)c.Args[0]; return null; });
            // The content file provider of the program, on an application state whose repository is the content client.
            var app = Fake<IApplicationState>.Create(c => c.MethodName == "get_RepositoryApi" ? new RepositoryApi(_client)
                : c.MethodName == "get_MessageService" ? (object)Fake<IMessageService>.Create(m => { _shown.Add(m.Args[0] + ": " + m.Args[1]); return null; }) : null);
            // The second constructor argument is null. Client and ExceptionHandler are set after
            // construction; the handler records the method name and its second argument, the
            // message text the tests compare (e.g. "Handle searching the content").
            var vm = new SearchContentViewModel(opener, null, Pane(), Details(), bar, hub, new ContentFileProvider(app))
            {
                Client = _client,
                ExceptionHandler = Fake<IExceptionHandler>.Create(c => { _handled.Add(c.MethodName + " " + c.Args[1]); return null; })
            };
            return vm;
        }

        private FilterContentViewModel Pane()
        {
            // Every call on the design application manager returns null.
            var designApps = Fake<IDesignApplicationManager>.Create(c => null);
            // Picker order follows the pane's constructor. The tag cache holds steel plus one more
            // tag, the library cache holds _library plus one more, and the acad category cache
            // holds id 3, which the sub tile test picks. The display unit and file version pickers
            // get no cache.
            return new FilterContentViewModel(designApps,
                Picker<TagSelectorViewModel, MyTag>(new MyTagCache(null, NoHandler) { new MyTag { Id = _steel, Name = "steel" }, new MyTag { Id = Guid.NewGuid(), Name = "wood" } }),
                Picker<LibrarySelectorViewModel, MyLibrary>(new LibraryCache(null, NoHandler) { new MyLibrary { Id = _library, Name = "Our doors" }, new MyLibrary { Id = Guid.NewGuid(), Name = "Walls" } }),
                Picker<RevitCategorySelectorViewModel, RevitCategory>(new RevitCategoryCache(null, NoHandler) { new RevitCategory { Id = 1, Name = "Doors" } }),
                Picker<RevitFamilyHostSelectorViewModel, RevitFamilyHost>(new RevitFamilyHostCache(null, NoHandler)),
                Picker<FileExtensionSelectorViewModel, IntIdName>(new FileExtensionCache(null, NoHandler)),
                Picker<AcadCategorySelectorViewModel, AcadCategory>(new AcadCategoryCache(null, NoHandler) { new AcadCategory { Id = 3, Name = "Symbols" } }),
                Picker<DisplayUnitSelectorViewModel, IntIdName>(null),
                Picker<FileVersionSelectorViewModel, IntIdName>(null))
            {
                // The pane searches through the same client as the screen, so its requests land on
                // the same server.
                Client = _client
            };
        }

        /// <summary>
        /// Builds a picker without its constructor. Items, _cache and _itemsView are declared on
        /// the generic base, so they are looked up on that base type rather than on TVm.
        /// PopulateItems runs last, after the fields it reads are in place; Select(...) in the
        /// tests relies on the items it fills.
        /// </summary>
        private static TVm Picker<TVm, S>(ICache<S> cache) where TVm : ItemSelectorViewModelBase<CheckableDataItem<S>, S>
        {
            // GetUninitializedObject runs no constructor and no field initializer, so every field
            // stays default until set here.
            var vm = (TVm)FormatterServices.GetUninitializedObject(typeof(TVm));
            var b = typeof(ItemSelectorViewModelBase<CheckableDataItem<S>, S>);
            b.GetField("Items", Any).SetValue(vm, new ObservableRangeCollection<CheckableDataItem<S>>());
            b.GetField("_cache", Any).SetValue(vm, cache);
            b.GetField("_itemsView", Any).SetValue(vm, Fake<ICollectionView>.Create(c => null));
            typeof(TVm).GetMethod("PopulateItems", Any).Invoke(vm, null);
            return vm;
        }

        /// <summary>The details pane as its constructor leaves it (its reviews and attachments panels stand-ins).</summary>
        private ContentDetailsViewModel Details()
        {
            // Built without its constructor, like the pickers; SetField walks base types because
            // some of these fields may be declared on a base class.
            var vm = (ContentDetailsViewModel)FormatterServices.GetUninitializedObject(typeof(ContentDetailsViewModel));
            SetField(vm, "_selectedContentIds", new List<Guid>());
            SetField(vm, "_typesPageSize", 50);
            SetField(vm, "_revitFamilyTypes", new ObservableRangeCollection<IdName>());
            SetField(vm, "_revitParameters", new ObservableRangeCollection<ContentFileComponentProperty>());
            SetField(vm, "_revitFamilyTypesCollectionView", Fake<ICollectionView>.Create(c => null));
            SetField(vm, "_revitParameterCollectionView", Fake<ICollectionView>.Create(c => null));
            // Both panels answer UpdateViewModelAsync with a completed task, so awaiting the
            // details load finishes; their other members return null.
            SetField(vm, "_detailReviews", Fake<IContentDetailReviewsViewModel>.Create(c => c.MethodName == "UpdateViewModelAsync" ? Task.CompletedTask : null));
            SetField(vm, "_detailAttachments", Fake<IContentDetailAttachmentsViewModel>.Create(c => c.MethodName == "UpdateViewModelAsync" ? Task.CompletedTask : null));
            // An empty tag list: each GetEnumerator call on the tag cache hands out a fresh
            // enumerator over it, so the pane sees no tags.
            var tags = new List<MyTag>();
            vm.Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Tags"
                ? Fake<ITagCache>.Create(t => t.MethodName == "GetEnumerator" ? (object)tags.GetEnumerator() : null) : null);
            vm.Client = _client;
            return vm;
        }

        /// <summary>
        /// Two contents: the door with file versions 1, 2 and 3 (used by the delete dialog test)
        /// and the window with none. There is no TotalCount, and the screen then counts the 2
        /// returned as the total.
        /// </summary>
        private string Found => "{\"Contents\":[{\"Id\":\"" + _door + "\",\"Name\":\"Steel door\",\"ContentFiles\":[{\"Version\":1},{\"Version\":2},{\"Version\":3}]},"
            + "{\"Id\":\"" + _window + "\",\"Name\":\"Window\"}]}";

        /// <summary>The screen after a search from the bar found the door and the window.</summary>
        private async Task<SearchContentViewModel> Searched(string query = "door")
        {
            // Sets the reply before raising the search so the search request gets Found.
            var vm = Screen();
            _cms.Reply(Found);
            _onSearch(null, query);
            // CurrentSearchTask stays null until the handler has started a search, hence the null
            // check before IsCompleted.
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);
            // Awaiting the finished task rethrows any failure of the search into the test.
            await vm.CurrentSearchTask;
            // Clears the search request so each test counts only its own traffic.
            _cms.Requests.Clear();
            return vm;
        }

        private static async Task Until(Func<bool> done)
        {
            // Polls at most 500 times 20 ms apart, about 10 seconds. The closing Assert.True turns
            // a condition that never holds into a failure instead of a hang.
            for (var i = 0; i < 500 && !done(); i++)
                await Task.Delay(20);
            Assert.True(done());
        }

        /// <summary>
        /// Waits until the screen's last command has ended (its finally frees the screen after the last request and
        /// the handler), so that the next command is not turned away.
        /// </summary>
        private static Task Free(SearchContentViewModel vm)
        {
            // Reads the private flag the screen holds while a command runs; it must be false again
            // before the next command, or that command is turned away.
            var loading = typeof(SearchContentViewModel).GetField("_loadingSearchContent", BindingFlags.NonPublic | BindingFlags.Instance);
            return Until(() => !(bool)loading.GetValue(vm));
        }

        /// <summary>
        /// Requests as "METHOD path?query" strings, in the order the server received them.
        /// </summary>
        private List<string> Sent() => _cms.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList();

        [Fact]
        public async Task A_search_from_the_bar_lists_the_contents_found_with_the_filters_of_the_pane()
        {
            var vm = Screen();
            // Checking the steel tag before searching puts its id into the request's TagIds.
            vm.FilterContentViewModel.TagSelectorViewModel.Select(new[] { _steel });
            _cms.Reply(Found);

            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);

            Assert.Equal(new[] { "Steel door", "Window" }, vm.ContentItems.Select(i => i.Data.Name));
            // Each listed item carries the screen itself as its DataContext.
            Assert.Same(vm, vm.ContentItems[0].DataContext);
            Assert.Equal(2, vm.SearchTotal);
            Assert.True(vm.ContentFoundOnInitialSearch);
            Assert.True(vm.IsSearchPerformedAtLeastOne);
            // Single() also proves that one search sends exactly one request.
            var sent = _cms.Requests.Single();
            Assert.Equal("POST /cms/api/v3/content/search", sent.Method + " " + sent.PathAndQuery);
            var body = JObject.Parse(sent.Body);
            Assert.Equal("door", (string)body["Name"]);
            Assert.Equal(new[] { _steel }, body["TagIds"].Select(t => (Guid)t));
        }

        [Fact]
        public async Task A_search_that_finds_nothing_empties_the_list_and_a_failed_one_is_reported_and_keeps_it()
        {
            var vm = await Searched();

            // A 500 reply makes the next search fail; the old results must survive it.
            _cms.Reply("{\"Message\":\"down\"}", 500);
            _onSearch(null, "door");
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle searching the content", _handled.Single());
            Assert.Equal(2, vm.ContentItems.Count);

            // A reply with no Contents empties the list and drops the total to 0.
            _cms.Reply("{}");
            _onSearch(null, "nothing");
            await Until(() => vm.ContentItems.Count == 0);
            Assert.False(vm.ContentFoundOnInitialSearch);
            Assert.Equal(0, vm.SearchTotal);
        }

        [Fact]
        public async Task A_home_sub_tile_checks_its_item_in_the_pane_and_searches_all_content()
        {
            var vm = await Searched();
            // Sets the reply again so the sub tile search gets results.
            _cms.Reply(Found);

            // A library sub tile checks that library in the pane and searches with an empty name,
            // so the body carries Name "" and only _library in LibraryIds.
            _onSubTile(null, new HomeSubTile("Our doors", HomeTileType.MyLibraries, new MyLibrary { Id = _library, Name = "Our doors" }));
            await Until(() => _cms.Requests.Count == 1);

            var body = JObject.Parse(_cms.Requests.Single().Body);
            Assert.Equal("", (string)body["Name"]);
            Assert.Equal(new[] { _library }, body["LibraryIds"].Select(t => (Guid)t));

            _cms.Requests.Clear();
            // Id 3 exists in the pane's acad category cache, so the tile finds its item and the
            // body carries AcadCategoryIds [3].
            _onSubTile(null, new HomeSubTile("Symbols", HomeTileType.AcadCategories, new AcadCategory { Id = 3, Name = "Symbols" }));
            await Until(() => _cms.Requests.Count == 1);
            Assert.Equal(new[] { 3 }, JObject.Parse(_cms.Requests.Single().Body)["AcadCategoryIds"].Select(t => (int)t));
        }

        [Fact]
        public async Task Choosing_one_content_loads_its_details_and_choosing_several_does_not()
        {
            var vm = await Searched();
            // The body the details request gets back when one content is chosen.
            _cms.Reply("{\"Id\":\"" + _door + "\",\"Name\":\"Steel door\"}");

            // One item chosen: a single GET of that content's details fills the details pane.
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[0] });

            Assert.StartsWith("GET /cms/api/v3/content/" + _door + "/details?", Sent().Single());
            Assert.Equal("Steel door", vm.ContentDetailsViewModel.Content.Name);
            Assert.True(vm.IsSingleItemSelected);
            Assert.Equal("Steel door", vm.SelectedContent.Name);

            _cms.Requests.Clear();
            // Several chosen: no details request goes out; SelectedContent becomes null while
            // SelectedContents lists both.
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());
            Assert.Empty(_cms.Requests);
            Assert.True(vm.IsMultipleItemsSelected);
            Assert.False(vm.IsSingleItemSelected);
            Assert.Null(vm.SelectedContent);
            Assert.Equal(new[] { "Steel door", "Window" }, vm.SelectedContents.Select(c => c.Name));
        }

        [Fact]
        public async Task Open_hands_the_chosen_content_to_the_content_opener()
        {
            var vm = await Searched();
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[1] });

            vm.OpenContentCommand.Execute(null);
            await Until(() => _opened.Count == 1);
            // The opener receives the window, two false flags and a Guid; the next line checks
            // that the last value parses as a non-empty Guid.
            Assert.StartsWith("Window False False ", _opened.Single());
            Assert.NotEqual(Guid.Empty, Guid.Parse(_opened.Single().Split(' ').Last()));

            // Several chosen: nothing is opened; the opener failing is reported.
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());
            // With two chosen, the command opens nothing; the final Assert.Single(_opened)
            // confirms it.
            vm.OpenContentCommand.Execute(null);
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[0] });
            // From here the opener fails, and the screen passes the failure to the exception
            // handler.
            _openFails = new InvalidOperationException("no Revit");
            vm.OpenContentCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle opening the content", _handled.Single());
            Assert.Single(_opened);
        }

        [Fact]
        public async Task Favourites_are_marked_and_removed_for_each_chosen_content()
        {
            var vm = await Searched();
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());

            // One PUT per chosen content, in selection order.
            vm.MarkAsFavoriteCommand.Execute(null);
            await Until(() => _cms.Requests.Count == 2);
            Assert.Equal(new[] { "PUT /cms/api/v3/content/" + _door + "/Favorite", "PUT /cms/api/v3/content/" + _window + "/Favorite" }, Sent());

            _cms.Requests.Clear();
            vm.RemoveFavoriteCommand.Execute(null);
            await Until(() => _cms.Requests.Count == 2);
            Assert.Equal(new[] { "DELETE /cms/api/v3/content/" + _door + "/Favorite", "DELETE /cms/api/v3/content/" + _window + "/Favorite" }, Sent());

            // The server refusing is reported.
            _cms.Reply("{}", 500);
            // The 500 reply set just above makes the first PUT fail; one handler call is expected.
            vm.MarkAsFavoriteCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle adding the content to the favorites", _handled.Single());
        }

        [Fact]
        public async Task The_libraries_and_tags_checked_in_the_pane_are_assigned_and_removed_and_the_search_runs_again()
        {
            var vm = await Searched();
            // The checked library and tag in the pane are the ids that the assign and remove
            // commands send.
            vm.FilterContentViewModel.LibrarySelectorViewModel.Select(new[] { _library });
            vm.FilterContentViewModel.TagSelectorViewModel.Select(new[] { _steel });
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());

            // Each case pairs a command with its path suffix, the body list it fills and the id
            // expected in that list.
            var cases = new (System.Windows.Input.ICommand Command, string Path, string List, Guid Id)[]
            {
                (vm.AssignLibrariesCommand, "/libraries", "Libraries", _library),
                (vm.RemoveLibrariesCommand, "/libraries/delete", "Libraries", _library),
                (vm.AssignTagsCommand, "/tags", "Tags", _steel),
                (vm.RemoveTagsCommand, "/tags/delete", "Tags", _steel),
            };
            foreach (var c in cases)
            {
                _cms.Requests.Clear();
                c.Command.Execute(null);
                // Three requests per command: one per chosen content, then the search run again.
                await Until(() => _cms.Requests.Count == 3);
                Assert.Equal(new[]
                {
                    "POST /cms/api/v3/content/" + _door + c.Path, "POST /cms/api/v3/content/" + _window + c.Path, "POST /cms/api/v3/content/search"
                }, Sent());
                // The first request's body lists only the id checked in the pane.
                Assert.Equal(new[] { c.Id }, JObject.Parse(_cms.Requests[0].Body)[c.List].Select(t => (Guid)t));
                // The repeated search keeps the query of the earlier search.
                Assert.Equal("door", (string)JObject.Parse(_cms.Requests[2].Body)["Name"]);
                // Waits for the loading flag to clear; otherwise the next command in the loop
                // would be turned away.
                await Free(vm);
            }

            // A failure is reported and the next command runs again (not left blocked).
            _cms.Reply("{}", 500);
            vm.AssignTagsCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle assigning the tags", _handled.Single());
            // After the failure the flag clears, so the next AssignTags sends all three requests
            // again.
            await Free(vm);
            _cms.Reply(Found);
            _cms.Requests.Clear();
            vm.AssignTagsCommand.Execute(null);
            await Until(() => _cms.Requests.Count == 3);
        }

        [Fact]
        public async Task Deleting_several_contents_deletes_each_on_the_server_and_takes_it_off_the_results()
        {
            var vm = await Searched();
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());

            // The DELETEs get the Found reply set by Searched, which the server accepts as
            // success.
            vm.DeleteContentsCommand.Execute(null);
            await Until(() => vm.ContentItems.Count == 0);
            Assert.Equal(new[] { "DELETE /cms/api/v3/content/" + _door, "DELETE /cms/api/v3/content/" + _window }, Sent());
            Assert.Empty(vm.SelectedContents);

            // The server refusing: reported, the content stays listed.
            vm = await Searched();
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());
            _cms.Reply("{}", 500);
            vm.DeleteContentsCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle deleting the content", _handled.Single());
            Assert.Equal(2, vm.ContentItems.Count);
        }

        [Fact]
        public async Task The_delete_dialog_deletes_all_versions_of_one_content_or_the_versions_chosen()
        {
            // The dialog itself (DialogPresenter.ShowDialog) cannot be shown under Mono; what it chose is handed on.
            var vm = await Searched();
            // Only the door has versions, so the dialog is built on it.
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[0] });
            var door = vm.SelectedContent;

            var chooseTwo = DeleteDialog(door);
            // The items' ids are version numbers; checking all but 2 chooses versions 1 and 3.
            Items(chooseTwo).Where(i => i.Data.Id != 2).ToList().ForEach(i => i.IsChecked = true);
            // UpdateSelection and then Delete let the dialog record the checked versions before
            // the screen reads them.
            Invoke(chooseTwo, "UpdateSelection");
            Invoke(chooseTwo, "Delete");
            _cms.Requests.Clear();
            // Deleting some versions sends them as a query (versions=1,3); the door keeps version
            // 2 and stays listed.
            await vm.DeleteVersionsAsync(door, chooseTwo);
            Assert.Equal(new[] { "DELETE /cms/api/v3/content/" + _door + "?versions=1,3" }, Sent());
            Assert.Equal(new[] { 2 }, door.ContentFiles.Select(f => f.Version));
            Assert.Equal(2, vm.ContentItems.Count);

            _cms.Requests.Clear();
            // A fresh dialog leaves DeleteAllVersions true, so a plain DELETE removes the whole
            // content; it leaves the list and the selection clears.
            await vm.DeleteVersionsAsync(door, DeleteDialog(door));
            Assert.Equal(new[] { "DELETE /cms/api/v3/content/" + _door }, Sent());
            Assert.Equal(new[] { "Window" }, vm.ContentItems.Select(i => i.Data.Name));
            Assert.Null(vm.SelectedContent);
        }

        /// <summary>A page of the door search: the contents named (ids made here), and the server's total.</summary>
        private static string Page(int total, params string[] names)
            => "{\"Contents\":[" + string.Join(",", names.Select(n => "{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"" + n + "\"}")) + "],\"TotalCount\":" + total + "}";

        /// <summary>
        /// Parses a recorded request's body as JSON.
        /// </summary>
        private static JObject Body(TestServer.Request request) => JObject.Parse(request.Body);

        [Fact]
        public async Task Load_more_adds_the_next_page_of_the_search_after_the_results_until_the_total_is_held()
        {
            var vm = Screen();
            // With pages of 2 and a total of 3, one more page remains after the first.
            vm.ContentItems.PageSize = 2;
            _cms.Reply(Page(3, "Steel door", "Window"));
            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);
            // The first request asks for page 1; page numbers sent to the server start at 1.
            Assert.Equal(1, (int)Body(_cms.Requests.Single())["Page"]);
            Assert.Equal(2, (int)Body(_cms.Requests.Single())["PageSize"]);
            Assert.Equal(3, vm.SearchTotal);
            Assert.True(vm.CanLoadMoreContent);

            _cms.Requests.Clear();
            _cms.Reply(Page(3, "Shelf"));
            // The next request asks for page 2, and its content is appended after the existing
            // results.
            vm.LoadMoreContentCommand.Execute(null);
            await Until(() => vm.ContentItems.Count == 3);
            Assert.Equal(new[] { "Steel door", "Window", "Shelf" }, vm.ContentItems.Select(i => i.Data.Name));
            var sent = _cms.Requests.Single();
            Assert.Equal("POST /cms/api/v3/content/search", sent.Method + " " + sent.PathAndQuery);
            Assert.Equal(2, (int)Body(sent)["Page"]);
            Assert.Equal("door", (string)Body(sent)["Name"]);
            // CurrentPage counts from 0: it is 0 after page 1 and 1 after page 2. With 3 of 3
            // held, CanLoadMoreContent turns false.
            Assert.Equal(1, vm.CurrentPage);
            Assert.False(vm.CanLoadMoreContent);
            await Free(vm);

            // All held: loading contents (the same command) asks for nothing more.
            Assert.Same(vm.LoadMoreContentCommand, vm.LoadContentsCommand);
            _cms.Requests.Clear();
            vm.LoadContentsCommand.Execute(null);
            // Nothing should be sent, so there is no condition to poll; a fixed wait gives a stray
            // request time to arrive.
            await Task.Delay(200);
            Assert.Empty(_cms.Requests);
        }

        [Fact]
        public async Task A_failed_page_is_reported_and_keeps_the_results_and_a_server_without_a_total_gives_no_more()
        {
            var vm = Screen();
            // Total 5 with pages of 2: pages 2 and 3 remain after the first.
            vm.ContentItems.PageSize = 2;
            _cms.Reply(Page(5, "Steel door", "Window"));
            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);

            _cms.Reply("{}", 500);
            vm.LoadMoreContentCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle loading more content", _handled.Single());
            Assert.Equal(2, vm.ContentItems.Count);
            // The failed page leaves CurrentPage at 0 and the two results in place.
            Assert.Equal(0, vm.CurrentPage);
            await Free(vm);

            // The next try asks for the same page again (not left blocked).
            _cms.Requests.Clear();
            _cms.Reply(Page(5, "Shelf", "Table"));
            vm.LoadMoreContentCommand.Execute(null);
            await Until(() => vm.ContentItems.Count == 4);
            // The retry asks for page 2 again. After it, 4 of 5 are held, so more can still be
            // loaded.
            Assert.Equal(2, (int)Body(_cms.Requests.Single())["Page"]);
            Assert.True(vm.CanLoadMoreContent);

            // A server that gives no total: what it answered is the whole search.
            vm = await Searched();
            Assert.Equal(2, vm.SearchTotal);
            Assert.False(vm.CanLoadMoreContent);
        }

        [Fact]
        public async Task Reload_runs_the_search_again_from_its_first_page()
        {
            var vm = Screen();
            vm.ContentItems.PageSize = 2;
            _cms.Reply(Page(4, "Steel door", "Window"));
            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);
            _cms.Reply(Page(4, "Shelf", "Table"));
            // Loads page 2 first so that the reload must drop results, not just add to them.
            vm.LoadMoreContentCommand.Execute(null);
            await Until(() => vm.ContentItems.Count == 4);
            await Free(vm);

            _cms.Requests.Clear();
            _cms.Reply(Page(3, "Steel door", "Glass door"));
            // Reload asks for page 1 again with the same query, replaces the four items with the
            // two returned, resets CurrentPage to 0 and takes the new total 3.
            vm.ReloadContentsCommand.Execute(null);
            await Until(() => vm.ContentItems.Count == 2);
            Assert.Equal(new[] { "Steel door", "Glass door" }, vm.ContentItems.Select(i => i.Data.Name));
            Assert.Equal(1, (int)Body(_cms.Requests.Single())["Page"]);
            Assert.Equal("door", (string)Body(_cms.Requests.Single())["Name"]);
            Assert.Equal(0, vm.CurrentPage);
            Assert.Equal(3, vm.SearchTotal);
            Assert.True(vm.CanLoadMoreContent);

            // A failed reload is reported and keeps the current two items.
            _cms.Reply("{}", 500);
            vm.ReloadContentsCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle reloading the content", _handled.Single());
            Assert.Equal(2, vm.ContentItems.Count);
        }

        [Fact]
        public async Task Download_fetches_the_file_of_each_chosen_content_from_the_CMS_and_writes_it()
        {
            var vm = Screen();
            Guid doorFile = Guid.NewGuid(), windowFile = Guid.NewGuid();
            // Random names keep files in the shared temp folder from colliding with earlier runs
            // or other tests.
            string doorName = "Door" + Guid.NewGuid().ToString("N") + ".dwg", windowName = "Window" + Guid.NewGuid().ToString("N") + ".dwg";
            _cms.Reply("{\"Contents\":[{\"Id\":\"" + _door + "\",\"Name\":\"Steel door\",\"ContentFiles\":[{\"FileId\":\"" + doorFile + "\",\"FileName\":\"" + doorName + "\"}]},"
                + "{\"Id\":\"" + _window + "\",\"Name\":\"Window\",\"ContentFiles\":[{\"FileId\":\"" + windowFile + "\",\"FileName\":\"" + windowName + "\"}]}]}");
            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());
            _cms.Requests.Clear();
            // Raw bytes answer both file requests; each is written under its file name in the temp
            // folder.
            _cms.Reply("DWG bytes", 200, "application/octet-stream");
            string doorPath = Path.Combine(Path.GetTempPath(), doorName), windowPath = Path.Combine(Path.GetTempPath(), windowName);
            try
            {
                vm.DownloadContentCommand.Execute(null);
                await Until(() => File.Exists(windowPath));
                // The write and the AbsolutePath update finish after the request, so both are
                // awaited.
                await Until(() => vm.ContentItems[1].Data.ContentFiles[0].AbsolutePath == windowPath);

                Assert.Equal(new[] { "GET /cms/api/v3/content/file/" + doorFile, "GET /cms/api/v3/content/file/" + windowFile }, Sent());
                Assert.Equal("DWG bytes", File.ReadAllText(doorPath));
                Assert.Equal("DWG bytes", File.ReadAllText(windowPath));
                Assert.Equal(doorPath, vm.ContentItems[0].Data.ContentFiles[0].AbsolutePath);

                // The CMS refusing the file: the file provider tells the user, nothing is written.
                File.Delete(doorPath);
                await vm.UpdateSelectionAsync(new[] { vm.ContentItems[0] });
                // Choosing the door loads its details, which gets the raw file bytes back rather
                // than JSON, and that failure reaches the handler; clearing the list keeps it out
                // of the check below.
                _handled.Clear(); // (the details pane read the file's bytes as details: logged)
                // A 404 for the file makes the file provider show a message (title and text)
                // instead of writing.
                _cms.Reply("{}", 404);
                vm.DownloadContentCommand.Execute(null);
                await Until(() => _shown.Count == 1);
                Assert.StartsWith("File Path Error: Unable to get server file path " + doorFile, _shown.Single());
                Assert.False(File.Exists(doorPath));
                // That failure goes to the message service only, not to the exception handler.
                Assert.Empty(_handled);
            }
            finally
            {
                // Runs even when an assertion fails, so no downloaded file is left in the temp
                // folder.
                File.Delete(doorPath);
                File.Delete(windowPath);
            }
        }

        [Fact]
        public async Task Dragging_a_content_gives_the_local_files_the_file_provider_fetches_for_it()
        {
            var vm = Screen();
            Guid drawing = Guid.NewGuid(), sheet = Guid.NewGuid();
            string drawingName = "Door" + Guid.NewGuid().ToString("N") + ".dwg", sheetName = "Door" + Guid.NewGuid().ToString("N") + ".pdf";
            _cms.Reply("{\"Contents\":[{\"Id\":\"" + _door + "\",\"Name\":\"Steel door\",\"ContentFiles\":[{\"FileId\":\"" + drawing + "\",\"FileName\":\"" + drawingName + "\"},"
                + "{\"FileId\":\"" + sheet + "\",\"FileName\":\"" + sheetName + "\"}]}]}");
            _onSearch(null, "door");
            await Until(() => vm.CurrentSearchTask != null && vm.CurrentSearchTask.IsCompleted);
            _cms.Requests.Clear();
            // One reply answers both file requests.
            _cms.Reply("file bytes", 200, "application/octet-stream");
            string drawingPath = Path.Combine(Path.GetTempPath(), drawingName), sheetPath = Path.Combine(Path.GetTempPath(), sheetName);
            try
            {
                // The returned paths follow the order of the content's files; each file is fetched
                // and written before its path is returned.
                Assert.Equal(new[] { drawingPath, sheetPath }, await vm.GetContentActualPath(vm.ContentItems[0].Data));
                Assert.Equal(new[] { "GET /cms/api/v3/content/file/" + drawing, "GET /cms/api/v3/content/file/" + sheet }, Sent());
                Assert.Equal("file bytes", File.ReadAllText(sheetPath));
            }
            finally
            {
                File.Delete(drawingPath);
                File.Delete(sheetPath);
            }
        }

        [Fact]
        public async Task Revert_gives_the_chosen_content_its_original_preview_image_and_searches_again()
        {
            var vm = await Searched();
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[0] });
            _cms.Requests.Clear();

            // Reverting sends a DELETE of the preview, then the search runs again.
            vm.RevertPreviewImageCommand.Execute(null);
            await Until(() => _cms.Requests.Count == 2);
            Assert.Equal(new[] { "DELETE /cms/api/v3/content/" + _door + "/preview", "POST /cms/api/v3/content/search" }, Sent());

            // Several chosen: nothing is reverted; the server refusing is reported.
            await vm.UpdateSelectionAsync(vm.ContentItems.ToList());
            _cms.Requests.Clear();
            // With two chosen, nothing is sent; the fixed wait gives a stray request time to show.
            vm.RevertPreviewImageCommand.Execute(null);
            await Task.Delay(200);
            Assert.Empty(_cms.Requests);
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[1] });
            // With one content chosen again, a 500 makes the revert fail and reach the handler.
            _cms.Reply("{}", 500);
            vm.RevertPreviewImageCommand.Execute(null);
            await Until(() => _handled.Count == 1);
            Assert.Equal("Handle reverting the preview image", _handled.Single());
        }

        [Fact]
        public async Task The_details_pane_command_shows_the_pane_of_the_chosen_content()
        {
            var vm = await Searched();
            // The details reply for the window, loaded when it is chosen.
            _cms.Reply("{\"Id\":\"" + _window + "\",\"Name\":\"Window\"}");
            await vm.UpdateSelectionAsync(new[] { vm.ContentItems[1] });
            var changed = new List<string>();
            // Records property names raised from here on, to prove that the command raises only
            // the pane's visibility.
            vm.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            vm.ShowContentDetailsPaneCommand.Execute(null);

            Assert.True(vm.IsContentDetailsPaneVisible);
            Assert.Equal(new[] { nameof(SearchContentViewModel.IsContentDetailsPaneVisible) }, changed);
            Assert.Equal("Window", vm.ContentDetailsViewModel.Content.Name);
        }

        /// <summary>The delete dialog on a copy of the content, as the screen makes it (constructor cannot run under Mono).</summary>
        private static DeleteContentViewModel DeleteDialog(Content content)
        {
            // Made without its constructor. Items is declared on the generic base, so it is set
            // through that type.
            var vm = (DeleteContentViewModel)FormatterServices.GetUninitializedObject(typeof(DeleteContentViewModel));
            typeof(ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>).GetField("Items", Any)
                .SetValue(vm, new ObservableRangeCollection<CheckableDataItem<IntIdName>>());
            // Content is set through its backing field, to a copy, so checking versions in the
            // dialog leaves the screen's content untouched.
            typeof(DeleteContentViewModel).GetField("<Content>k__BackingField", Any).SetValue(vm, new Content(content));
            // All versions are chosen until versions are checked and UpdateSelection runs.
            vm.DeleteAllVersions = true;
            // Builds the checkable items from the copied content's file versions.
            Invoke(vm, "PopulateItems");
            return vm;
        }

        /// <summary>
        /// Calls a parameterless method by name, whatever its visibility; GetMethod yields null for
        /// a missing name, so the call then throws.
        /// </summary>
        private static void Invoke(object vm, string method) => vm.GetType().GetMethod(method, Any).Invoke(vm, null);

        /// <summary>
        /// Snapshots the dialog's items into a list; the list holds the same item objects, so
        /// setting IsChecked on them changes the dialog.
        /// </summary>
        private static List<CheckableDataItem<IntIdName>> Items(DeleteContentViewModel vm)
            => ((IEnumerable<CheckableDataItem<IntIdName>>)typeof(ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>)
                .GetField("Items", Any).GetValue(vm)).ToList();

        /// <summary>
        /// Walks from the runtime type up through its base types. DeclaredOnly looks at one type at
        /// a time, which finds private fields that a lookup on the derived type would miss. A name
        /// found nowhere throws MissingFieldException, so a renamed field fails at once.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null) { field.SetValue(target, value); return; }
            }
            throw new MissingFieldException(name);
        }
    }
}
