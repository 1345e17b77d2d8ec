/*
 * Tests the saved-search list, the save dialog and the group and user pickers, using real clients
 * that talk to two TestServers, one for the CMS and one for accounts. xUnit builds a new class
 * instance for each test, and the constructor signs in against both servers, clears the requests
 * that sign-in made, and resets the save dialog's static state. Each view model is made without
 * running its constructor and is then given, through reflection, the clients, collections,
 * commands and collection views its constructor would have set. The tests then set each server's
 * reply, run commands, poll with Until for the asynchronous results, and read back the paths, JSON
 * bodies and exceptions they record.
 */
using System;
using System.Collections;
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
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;
using SaveSearchDialogState = TELBEZO.Hive.Cms.UI.SaveSearch.SaveSearchDialog;

namespace Program.Tests.Cms
{
    /// <summary>
    /// Saved searches of HIVE CMS through their view models, on clients built as the
    /// program builds them: the saved-search list (refresh from the saved-search cache, run, edit, delete), the save
    /// dialog (new or overwrite, shared with groups) on a CMS server stood in by a TestServer, and the group and user
    /// pickers on the accounts client (AccountsClient) addressing an accounts service stood in by another TestServer.
    /// The view models' constructors make WPF collection views, which Mono lacks, so the view models are made without
    /// them (FormatterServices) and given the fields, commands and a collection view stand-in as their constructors do.
    /// </summary>
    public class SavedSearchesViewModelTests : IDisposable
    {
        /// <summary>
        /// The CMS server answers the saved-search client's requests; its BaseUri also gives the
        /// root used for sign-in.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly TestServer _accounts = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;
        private readonly SavedSearchCache _cache;
        private readonly AccountsClient _accountsClient;
        /// <summary>
        /// Collects every exception that the cache or a view model passes to the exception handler,
        /// so tests can count and read them.
        /// </summary>
        private readonly List<Exception> _handled = new List<Exception>();

        /// <summary>
        /// Everything is built once per test, in this order: CMS HTTP client, sign-in, saved-search
        /// client, cache, then accounts sign-in and client.
        /// </summary>
        public SavedSearchesViewModelTests()
        {
            // Cutting "api" off the base leaves the server root; adding "cms" makes the client's
            // saved-search calls arrive as /cms/api/v3/savedsearch.
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // Sign-in is awaited synchronously, because a constructor cannot await and every test
            // needs a signed-in client.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            var savedSearches = new SavedSearchClient(_http, auth);
            // Only the saved-search client is supplied; the view models reach no other member of
            // HiveCmsClient in these tests.
            _client = new HiveCmsClient(null, null, null, null, null, savedSearches, null, null, null, null, null, null,
                null, null, null, null, null);
            // The cache gets the recording handler, which is how a failed refresh shows up in
            // _handled.
            _cache = new SavedSearchCache(savedSearches, ExceptionHandler());

            var accountsAuth = new AuthenticationTools(_accounts.BaseUri, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            accountsAuth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _accountsClient = new AccountsClient(accountsAuth, AccountsEnvironment.Accounts);

            // Sign-in may have called the servers, so their logs are cleared; request index 0 in a
            // test is then always that test's first call.
            _cms.Requests.Clear();
            _accounts.Requests.Clear();
            // These are static, so a value left by one test would carry into the next test's
            // dialog unless it is reset here.
            SaveSearchDialogState.PreviouslySelectedSavedSearch = null;
            SaveSearchDialogState.GroupName = null;
        }

        /// <summary>
        /// Runs after each test and closes the HTTP client and both servers.
        /// </summary>
        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
            _accounts.Dispose();
        }

        /// <summary>
        /// New ids are drawn each run and shared by every test in the class; tests compare them
        /// only with themselves.
        /// </summary>
        private static readonly Guid Walls = Guid.NewGuid(), Roofs = Guid.NewGuid(), Owner = Guid.NewGuid();
        private static readonly Guid Engineers = Guid.NewGuid(), Architects = Guid.NewGuid();

        /// <summary>
        /// Builds one saved search as JSON: the description is the name plus " of level 1", and the
        /// owner defaults to Owner. For example, SearchJson(Walls, "Roofs") gives scope Private and
        /// an empty GroupIds array.
        /// </summary>
        private static string SearchJson(Guid id, string name, string scope = "Private", Guid? owner = null, params Guid[] groups) =>
            "{\"SavedSearchId\":\"" + id + "\",\"Name\":\"" + name + "\",\"Description\":\"" + name + " of level 1\",\"Scope\":\"" + scope +
            "\",\"OwnerId\":\"" + (owner ?? Owner) + "\",\"GroupIds\":[" + string.Join(",", groups.Select(g => "\"" + g + "\"")) + "]}";

        /// <summary>
        /// Gives the method and path of the server's i-th request, in the same form as the asserted
        /// strings.
        /// </summary>
        private string Path(TestServer server, int i) => server.Requests[i].Method + " " + server.Requests[i].PathAndQuery;

        #region Saved-search list: list and refresh, run, edit, delete

        [Fact]
        public async Task Refresh_lists_the_users_saved_searches_from_the_server()
        {
            var vm = SavedSearches();
            _cms.Reply("[" + SearchJson(Walls, "Walls") + "," + SearchJson(Roofs, "Roofs") + "]");

            vm.RefreshCommand.Execute(null);
            await Until(() => Items(vm).Count == 2);

            // The list comes from a single GET with no query, and the searches keep the order the
            // server sent them in.
            Assert.Equal("GET /cms/api/v3/savedsearch", Path(_cms, 0));
            Assert.Equal(new[] { "Walls", "Roofs" }, Items(vm).Select(i => i.Data.Name));
            Assert.Equal(Roofs, Items(vm)[1].Data.SavedSearchId);
        }

        /// <summary>
        /// Refreshing replaces the items rather than updating them, so a ticked item does not stay
        /// ticked.
        /// </summary>
        [Fact]
        public async Task Refresh_replaces_the_list_and_drops_the_selection_and_a_failed_download_keeps_the_cached_searches()
        {
            var vm = SavedSearches();
            _cms.Reply("[" + SearchJson(Walls, "Walls") + "]");
            vm.RefreshCommand.Execute(null);
            await Until(() => Items(vm).Count == 1);
            Items(vm)[0].IsSelected = true;

            _cms.Reply("[" + SearchJson(Walls, "Walls") + "," + SearchJson(Roofs, "Roofs") + "]");
            vm.RefreshCommand.Execute(null);
            await Until(() => Items(vm).Count == 2);
            // The second refresh builds new items, so no selection carried over from the old ones.
            Assert.False(Items(vm).Any(i => i.IsSelected));

            // From here on the server answers 500, so the third refresh fails.
            _cms.Reply("{\"Message\":\"down\"}", 500);
            vm.RefreshCommand.Execute(null);
            // Waiting for the third request and then a further 500 ms gives the failed response
            // time to reach the handler before the list is checked.
            await Until(() => _cms.Requests.Count == 3);
            await Task.Delay(500);
            Assert.Equal(new[] { "Walls", "Roofs" }, Items(vm).Select(i => i.Data.Name));
            // Exactly one exception was handled, and the two searches already cached are still
            // listed.
            Assert.Single(_handled);
        }

        /// <summary>
        /// ExecuteCommand runs only while at least one item is selected; the public
        /// Execute(SavedSearch) overload runs a given search whatever is selected.
        /// </summary>
        [Fact]
        public void Execute_hands_the_first_selected_saved_search_to_the_search()
        {
            var vm = SavedSearches(Search(Walls, "Walls"), Search(Roofs, "Roofs"));
            var executed = new List<SavedSearch>();
            vm.ExecuteSavedSearch += (sender, savedSearch) => executed.Add(savedSearch);

            // Nothing is selected yet, so AnyItemSelected keeps the command from running.
            Assert.False(vm.ExecuteCommand.CanExecute(null));
            Items(vm)[1].IsSelected = true;
            Assert.True(vm.ExecuteCommand.CanExecute(null));
            // Only Roofs is selected, so Roofs is the first entry recorded.
            vm.ExecuteCommand.Execute(null);
            // A double-click on a row runs its search directly.
            vm.Execute(Items(vm)[0].Data);

            // The command gives Roofs and the direct call gives Walls, in the order the two calls
            // were made.
            Assert.Equal(new[] { "Roofs", "Walls" }, executed.Select(s => s.Name));
        }

        /// <summary>
        /// With two items selected the Edit command cannot run; Edit on one item must then leave
        /// exactly that item selected.
        /// </summary>
        [Fact]
        public void Edit_selects_only_the_edited_search_and_the_edit_command_needs_exactly_one_selected()
        {
            var vm = SavedSearches(Search(Walls, "Walls"), Search(Roofs, "Roofs"));
            Items(vm)[0].IsSelected = true;
            Items(vm)[1].IsSelected = true;
            Assert.False(vm.EditCommand.CanExecute(null));

            // Editing the second item clears the first item's selection, which makes the command
            // available again.
            vm.Edit(Items(vm)[1]);

            Assert.Equal(new[] { false, true }, Items(vm).Select(i => i.IsSelected));
            Assert.True(vm.EditCommand.CanExecute(null));
        }

        /// <summary>
        /// One DELETE is sent per selected search, in list order, and only the searches the server
        /// accepted leave the list.
        /// </summary>
        [Fact]
        public async Task Delete_removes_every_selected_search_from_the_server_and_the_list()
        {
            var vm = SavedSearches(Search(Walls, "Walls"), Search(Roofs, "Roofs"), Search(Guid.NewGuid(), "Doors"));
            Items(vm)[0].IsSelected = true;
            Items(vm)[1].IsSelected = true;
            // The one empty reply answers both DELETE requests.
            _cms.Reply("");

            vm.DeleteCommand.Execute(null);
            await Until(() => Items(vm).Count == 1);

            // The path of each DELETE ends with the search's id: Walls first, then Roofs.
            Assert.Equal(new[] { "DELETE /cms/api/v3/savedsearch/" + Walls, "DELETE /cms/api/v3/savedsearch/" + Roofs },
                new[] { Path(_cms, 0), Path(_cms, 1) });
            Assert.Equal("Doors", Items(vm).Single().Data.Name);
        }

        /// <summary>
        /// A 403 on delete must leave the search listed; the wait is the request plus a further 500
        /// ms, so a late removal would still be seen.
        /// </summary>
        [Fact]
        public async Task A_search_the_server_refuses_to_delete_stays_in_the_list()
        {
            var vm = SavedSearches(Search(Walls, "Walls"));
            Items(vm)[0].IsSelected = true;
            _cms.Reply("{\"Message\":\"not yours\"}", 403);

            vm.DeleteCommand.Execute(null);
            await Until(() => _cms.Requests.Count == 1);
            await Task.Delay(500);

            Assert.Equal("Walls", Items(vm).Single().Data.Name);
        }

        /// <summary>
        /// The view's Filter setter is caught by the handler, and the test then calls the captured
        /// predicate on each item directly.
        /// </summary>
        [Fact]
        public void The_filter_shows_the_searches_whose_name_holds_the_text_case_sensitively()
        {
            Predicate<object> filter = null;
            // The handler keeps the predicate passed to set_Filter and returns null for every
            // other call on the collection view.
            var vm = SavedSearches(c => { if (c.MethodName == "set_Filter") filter = (Predicate<object>)c.InArgs[0]; return null; },
                Search(Walls, "Roof walls"), Search(Roofs, "roofs"));

            vm.FilterText = "Roof";

            // "Roof" is found in "Roof walls" but not in "roofs", so the match follows case; an
            // empty text lets every item through.
            Assert.Equal(new[] { true, false }, Items(vm).Select(i => filter(i)));
            vm.FilterText = "";
            Assert.True(Items(vm).All(i => filter(i)));
        }

        #endregion

        #region Save a search, new or overwrite, shared with groups

        /// <summary>
        /// A new shared save must POST the name, the description and the chosen group ids, then
        /// keep the saved search in three places: the view model, the dialog's static state and the
        /// cache.
        /// </summary>
        [Fact]
        public async Task Save_as_new_posts_the_named_search_shared_with_the_chosen_groups_and_remembers_it()
        {
            // The request's Shared scope is what lets the chosen groups be sent with the save.
            var vm = SaveSearch(new UpsertSavedSearchRequest { Scope = SavedSearchScope.Shared });
            vm.SelectedGroups.Add(new Group { GroupId = Engineers, Name = "Engineers" });
            vm.New = true;
            vm.Name = "Walls";
            vm.Description = "Walls of level 1";
            _cms.Reply(SearchJson(Walls, "Walls", "Shared", null, Engineers));

            Assert.True(vm.SaveCommand.CanExecute(null));
            vm.SaveCommand.Execute(null);
            // The save runs asynchronously; DialogResult leaves null only once the server's reply
            // has been handled.
            await Until(() => vm.DialogResult != null);

            Assert.Equal("POST /cms/api/v3/savedsearch", Path(_cms, 0));
            var body = JObject.Parse(_cms.Requests[0].Body);
            Assert.Equal("Walls", (string)body["Name"]);
            Assert.Equal("Walls of level 1", (string)body["Description"]);
            // The body's GroupIds holds the one chosen group, Engineers.
            Assert.Equal(new[] { Engineers.ToString() }, body["GroupIds"].Select(g => (string)g));
            Assert.True(vm.DialogResult);
            Assert.Equal(Walls, vm.SavedSearch.SavedSearchId);
            // The server's copy of the search becomes the dialog's remembered choice and the
            // cache's only entry, as the same object each time.
            Assert.Same(vm.SavedSearch, SaveSearchDialogState.PreviouslySelectedSavedSearch);
            Assert.Same(vm.SavedSearch, _cache.Single());
        }

        /// <summary>
        /// When the request already names a group as its filter, that group stays selected whatever
        /// else is chosen or removed.
        /// </summary>
        [Fact]
        public async Task Saving_for_a_group_keeps_that_group_and_adds_the_chosen_ones_and_it_cannot_be_removed()
        {
            var request = new UpsertSavedSearchRequest { GroupIdFilter = Architects, GroupIds = new List<Guid> { Architects } };
            var vm = SaveSearch(request);
            vm.SelectedGroups.Add(new Group { GroupId = Architects, Name = "Architects" });
            vm.SelectedGroups.Add(new Group { GroupId = Engineers, Name = "Engineers" });

            // Engineers is dropped and Architects, the request's filter group, stays.
            vm.RemoveGroupsCommand.Execute(null);
            Assert.Equal(new[] { Architects }, vm.SelectedGroups.Select(g => g.GroupId));

            vm.New = true;
            vm.Name = "Roofs";
            _cms.Reply(SearchJson(Roofs, "Roofs"));
            vm.SaveCommand.Execute(null);
            await Until(() => vm.DialogResult != null);

            var body = JObject.Parse(_cms.Requests[0].Body);
            // The request's own [Architects] and the selected Architects both end up in the body,
            // so GroupIds holds the same id twice.
            Assert.Equal(new[] { Architects.ToString(), Architects.ToString() }, body["GroupIds"].Select(g => (string)g));
            Assert.Equal(Architects.ToString(), (string)body["GroupIdFilter"]);
        }

        /// <summary>
        /// An overwrite must PUT to the chosen search's id and keep that search's scope and groups,
        /// not the request's.
        /// </summary>
        [Fact]
        public async Task Overwrite_puts_the_new_name_on_the_chosen_search_keeping_its_scope_and_groups()
        {
            var stored = Search(Walls, "Walls");
            stored.Scope = SavedSearchScope.Shared;
            stored.GroupIds = new List<Guid> { Engineers };
            _cache.Add(stored);
            var vm = SaveSearch(new UpsertSavedSearchRequest { Scope = SavedSearchScope.Private });

            vm.Overwrite = true;
            // Choosing the stored search copies its name into Name and its Shared scope into
            // IsShared, although the request says Private.
            vm.SelectedSavedSearch = stored;
            Assert.Equal("Walls", vm.Name);
            Assert.True(vm.IsShared);
            Assert.True(vm.CanOverwrite);
            vm.Name = "Walls and doors";
            _cms.Reply(SearchJson(Walls, "Walls and doors", "Shared", null, Engineers));
            vm.SaveCommand.Execute(null);
            await Until(() => vm.DialogResult != null);

            Assert.Equal("PUT /cms/api/v3/savedsearch/" + Walls, Path(_cms, 0));
            var body = JObject.Parse(_cms.Requests[0].Body);
            Assert.Equal("Walls and doors", (string)body["Name"]);
            // Both the numeric and the named form of the Shared scope are accepted, since the
            // assertion does not fix how the enum is written.
            Assert.Contains(body["Scope"].ToString(), new[] { "1", "Shared" });
            Assert.Equal(new[] { Engineers.ToString() }, body["GroupIds"].Select(g => (string)g));
            // After the PUT, the cached entry carries the new name.
            Assert.Equal("Walls and doors", _cache.Single().Name);
            Assert.True(vm.DialogResult);
        }

        /// <summary>
        /// A failed save must hand the error to the handler, close the dialog with false, and leave
        /// both the cache and the static state untouched.
        /// </summary>
        [Fact]
        public async Task A_failed_save_is_handed_to_the_exception_handler_and_closes_the_dialog_unsaved()
        {
            var vm = SaveSearch(new UpsertSavedSearchRequest());
            vm.New = true;
            vm.Name = "Walls";
            _cms.Reply("{\"Message\":\"exists\"}", 409);

            vm.SaveCommand.Execute(null);
            await Until(() => vm.DialogResult != null);

            Assert.False(vm.DialogResult);
            // The handled exception's message carries the 409 status the server returned.
            Assert.Contains("409", _handled.Single().Message);
            Assert.Empty(_cache);
            Assert.Null(SaveSearchDialogState.PreviouslySelectedSavedSearch);
        }

        /// <summary>
        /// CanSave rules: a new save needs a name that is not blank, and an overwrite needs a
        /// chosen search.
        /// </summary>
        [Fact]
        public void Saving_needs_a_new_name_or_a_search_to_overwrite()
        {
            var vm = SaveSearch(new UpsertSavedSearchRequest());
            vm.New = true;
            // A name made only of spaces counts as blank.
            vm.Name = "  ";
            Assert.False(vm.SaveCommand.CanExecute(null));
            vm.Name = "Walls";
            Assert.True(vm.SaveCommand.CanExecute(null));

            // Switching from new to overwrite makes the name irrelevant: with no search chosen,
            // saving is off again.
            vm.New = false;
            vm.Overwrite = true;
            Assert.False(vm.SaveCommand.CanExecute(null));
            vm.SelectedSavedSearch = Search(Walls, "Walls");
            Assert.True(vm.SaveCommand.CanExecute(null));
        }

        /// <summary>
        /// Opening the dialog again loads the searches and brings back the last saved one with
        /// those of its groups that are listed; the groups' preference strings then set the three
        /// options.
        /// </summary>
        [Fact]
        public async Task Opening_again_preselects_the_last_saved_search_and_its_groups_and_the_groups_preferences_set_the_options()
        {
            var last = Search(Roofs, "Roofs");
            last.GroupIds = new List<Guid> { Engineers, Guid.NewGuid() };
            // The remembered search lists Engineers and one random id that no listed group has.
            SaveSearchDialogState.PreviouslySelectedSavedSearch = last;
            var vm = SaveSearch(new UpsertSavedSearchRequest(),
                new Group { GroupId = Engineers, Name = "Engineers", UserPreferences = "true,,false" },
                new Group { GroupId = Architects, Name = "Architects" });
            _cms.Reply("[" + SearchJson(Walls, "Walls") + "," + SearchJson(Roofs, "Roofs") + "]");

            await vm.InitializeViewModelAsync();

            Assert.Equal("GET /cms/api/v3/savedsearch", Path(_cms, 0));
            // The remembered object itself is selected, not the equal Roofs that the server
            // returned.
            Assert.Same(last, vm.SelectedSavedSearch);
            Assert.Equal("Roofs", vm.Name);
            // Only Engineers is restored, because the random id matches no listed group.
            Assert.Equal(new[] { "Engineers" }, vm.SelectedGroups.Select(g => g.Name));
            // "true,,false": can share, cannot overwrite (the empty entry is dropped), create-new left as it was.
            Assert.True(vm.CanShare);
            Assert.False(vm.CanOverwrite);
            Assert.False(vm.CanCreateNew);
        }

        /// <summary>
        /// Selecting groups recomputes the three options from their preferences, and a remembered
        /// group name resets a new save.
        /// </summary>
        [Fact]
        public void A_group_without_preferences_or_a_dialog_for_a_named_group_closes_the_save_options()
        {
            var vm = SaveSearch(new UpsertSavedSearchRequest());
            // The preferences "true,true,true" turn on share, overwrite and create-new.
            vm.SelectedGroups.Add(new Group { GroupId = Engineers, Name = "Engineers", UserPreferences = "true,true,true" });
            vm.SelectGroupsCommand.Execute(null);
            Assert.True(vm.CanShare && vm.CanOverwrite && vm.CanCreateNew);

            vm.SelectedGroups.Add(new Group { GroupId = Architects, Name = "Architects" });
            vm.SelectGroupsCommand.Execute(null);
            // Once a group with no preferences is added, all three options are off.
            Assert.False(vm.CanShare || vm.CanOverwrite || vm.CanCreateNew);

            // With a remembered group name, SelectGroups switches off New and empties the name
            // that had been typed.
            SaveSearchDialogState.GroupName = "Engineers";
            vm.New = true;
            vm.Name = "Walls";
            vm.SelectGroupsCommand.Execute(null);
            Assert.False(vm.New);
            Assert.Equal(string.Empty, vm.Name);
        }

        #endregion

        #region Group search

        private const string GroupsJson =
            "[{\"Id\":\"11111111-1111-1111-1111-111111111111\",\"Name\":\"Structural Engineers\"}," +
            "{\"Id\":\"22222222-2222-2222-2222-222222222222\",\"Name\":\"Architects\"}," +
            "{\"Id\":\"33333333-3333-3333-3333-333333333333\",\"Name\":\"Civil engineers\"}]";

        /// <summary>
        /// The groups come from one GET with no query string; the query is trimmed and compared
        /// without case, which keeps the two engineer groups and drops Architects.
        /// </summary>
        [Fact]
        public async Task Searching_groups_lists_the_accounts_groups_whose_name_holds_the_query_and_selecting_gives_the_checked_ones()
        {
            var vm = GroupSelector();
            // The spaces around the query and the lower-case text still match "Structural
            // Engineers".
            vm.SearchGroupsQuery = " engineers ";
            _accounts.Reply(GroupsJson);

            await vm.InitializeViewModelAsync();

            // The path carries no search text, so the name matching happens in the view model.
            Assert.Equal("GET /api/groups", Path(_accounts, 0));
            Assert.Equal(new[] { "Structural Engineers", "Civil engineers" }, vm.GroupList.Select(g => g.Data.Name));
            Assert.True(vm.GroupList.All(g => g.IsSelectable && !g.IsChecked));

            // Ticking the second listed group, Civil engineers, raises the count to 1, and
            // SelectGroups gives that group's id.
            vm.GroupList[1].IsChecked = true;
            Assert.Equal(1, vm.SelectGroupCount);
            vm.SelectGroupsCommand.Execute(null);
            Assert.Equal(new[] { Guid.Parse("33333333-3333-3333-3333-333333333333") }, vm.SelectedGroups.Select(g => g.GroupId));
        }

        /// <summary>
        /// Groups come 50 to a page: 60 groups fill one page and then 10 more, and a new search
        /// starts again from the first page.
        /// </summary>
        [Fact]
        public async Task Loading_more_groups_adds_the_next_page_and_a_new_search_starts_again_from_the_first()
        {
            var vm = GroupSelector();
            var groups = Enumerable.Range(1, 60).Select(i => "{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Group " + i + "\"}");
            _accounts.Reply("[" + string.Join(",", groups) + "]");

            await vm.SearchAsync(newSearch: true);
            // Only the first 50 of the 60 groups are shown, and LoadMore is available because more
            // remain.
            Assert.Equal(50, vm.GroupList.Count);
            Assert.True(vm.LoadMoreGroupsCommand.CanExecute(null));

            // Loading more adds groups 51 to 60 after the first 50.
            vm.LoadMoreGroupsCommand.Execute(null);
            await Until(() => vm.GroupList.Count == 60);
            Assert.Equal("Group 60", vm.GroupList.Last().Data.Name);

            // "Group 5" matches Group 5 and Groups 50 to 59 but not Group 15, whose text reads
            // "Group 1" then "5"; that gives 11 groups, all on the first page.
            vm.SearchGroupsQuery = "Group 5";
            await vm.SearchAsync(newSearch: true);
            Assert.Equal(new[] { "Group 5", "Group 50", "Group 51", "Group 52", "Group 53", "Group 54", "Group 55", "Group 56", "Group 57", "Group 58", "Group 59" },
                vm.GroupList.Select(g => g.Data.Name));
        }

        /// <summary>
        /// The 401 from the second search reaches the caller as HttpRequestException, and the first
        /// search's three groups are still listed.
        /// </summary>
        [Fact]
        public async Task A_group_search_the_accounts_service_refuses_throws_and_keeps_the_groups_listed()
        {
            var vm = GroupSelector();
            _accounts.Reply(GroupsJson);
            await vm.SearchAsync(newSearch: true);
            _accounts.Reply("{\"Message\":\"signed out\"}", 401);

            // SearchAsync called directly lets the exception through; the commands in the next
            // test must not.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => vm.SearchAsync(newSearch: true));

            Assert.Equal(3, vm.GroupList.Count);
        }

        /// <summary>
        /// Each command is run under PostRecorder, and the test waits up to three seconds for any
        /// error posted to it; none may appear.
        /// </summary>
        [Fact]
        public async Task The_search_and_load_more_commands_the_accounts_service_refuses_keep_the_groups_and_users_listed()
        {
            var groupSelector = GroupSelector();
            _accounts.Reply("[" + string.Join(",", Enumerable.Range(1, 60).Select(i => "{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Group " + i + "\"}")) + "]");
            await groupSelector.SearchAsync(newSearch: true);
            var userSelector = UserSelector(new Guid[0]);
            userSelector.SearchUserCommand.Execute(null);
            await Until(() => userSelector.UserItems.Count == 30);
            _accounts.Reply("{\"Message\":\"signed out\"}", 401);

            // The commands run async void: what they throw would end the program.
            foreach (var command in new[] { groupSelector.SearchGroupsCommand, groupSelector.LoadMoreGroupsCommand, userSelector.LoadMoreUsersCommand })
            {
                // A fresh recorder for each command, so an error is tied to the command that
                // raised it.
                var context = new PostRecorder();
                await context.Run(() => { command.Execute(null); return Task.CompletedTask; });
                Assert.Null(await context.FirstError(TimeSpan.FromSeconds(3)));
            }
            // The failed commands leave the first page of groups, 50, and of users, 30, in place.
            Assert.Equal(50, groupSelector.GroupList.Count);
            Assert.Equal(30, userSelector.UserItems.Count);
        }

        #endregion

        #region User search

        private const string UsersJson =
            "[{\"Id\":\"aaaaaaaa-aaaa-aaaa-aaaa-aaaaaaaaaaaa\",\"Email\":\"ann@example.com\",\"FirstName\":\"Ann\",\"LastName\":\"Lee\"}," +
            "{\"Id\":\"bbbbbbbb-bbbb-bbbb-bbbb-bbbbbbbbbbbb\",\"Email\":\"bob@example.com\",\"FirstName\":\"Bob\",\"LastName\":\"Leeds\"}," +
            "{\"Id\":\"cccccccc-cccc-cccc-cccc-cccccccccccc\",\"Email\":\"cat@example.com\",\"FirstName\":\"Cat\",\"LastName\":\"Ray\"}]";

        /// <summary>
        /// A user who already has access is not listed, even though they match the query.
        /// </summary>
        [Fact]
        public async Task Finding_users_lists_the_matching_users_without_those_who_already_have_access_and_ok_gives_the_checked_ones()
        {
            // The first user's id is passed as already having access, so that user is left out
            // although their last name holds "lee".
            var vm = UserSelector(new[] { Guid.Parse("aaaaaaaa-aaaa-aaaa-aaaa-aaaaaaaaaaaa") });
            vm.SearchQuery = "lee";
            _accounts.Reply(UsersJson);

            await vm.InitializeViewModelAsync();
            await Until(() => vm.UserItems.Count > 0);
            await Task.Delay(200);

            // InitializeViewModelAsync fills the roles in this order and selects the first one,
            // Editor.
            Assert.Equal(new[] { LibraryRole.Editor, LibraryRole.Commenter, LibraryRole.Viewer, LibraryRole.None }, vm.Roles.ToArray());
            Assert.Equal(LibraryRole.Editor, vm.SelectedRole);
            // One search (the first role's), so each user is listed once.
            Assert.Equal(new[] { "GET /api/users" }, _accounts.Requests.Select(r => r.Method + " " + r.PathAndQuery));
            // The third user does not match "lee" and the first already has access, so only the
            // second user is left.
            Assert.Equal(new[] { "bob@example.com" }, vm.UserItems.Select(u => u.Data.Email));

            vm.UserItems[0].IsChecked = true;
            vm.OkCommand.Execute(null);
            Assert.Equal(new[] { "Bob" }, vm.SelectedUsers.Select(u => u.FirstName));
        }

        /// <summary>
        /// Users come 30 to a page: 45 users fill one page and then 15 more, and changing the role
        /// searches again.
        /// </summary>
        [Fact]
        public async Task Users_come_thirty_a_page_and_changing_the_role_searches_again_from_the_first_page()
        {
            var vm = UserSelector(new Guid[0]);
            var users = Enumerable.Range(1, 45).Select(i => "{\"Id\":\"" + Guid.NewGuid() + "\",\"Email\":\"user" + i + "@example.com\"}");
            _accounts.Reply("[" + string.Join(",", users) + "]");

            vm.SearchUserCommand.Execute(null);
            // The first page holds 30 of the 45 users, so more can be loaded.
            await Until(() => vm.UserItems.Count == 30);
            Assert.True(vm.CanLoadMore);
            vm.LoadMoreUsersCommand.Execute(null);
            await Until(() => vm.UserItems.Count == 45);
            Assert.False(vm.CanLoadMore);
            Assert.False(vm.LoadMoreUsersCommand.CanExecute(null));

            // Setting the role starts a new search: it is the third request, and the list goes
            // back to the first 30, starting at user1.
            vm.SelectedRole = LibraryRole.Viewer;
            await Until(() => _accounts.Requests.Count == 3 && vm.UserItems.Count == 30);
            Assert.Equal("user1@example.com", vm.UserItems[0].Data.Email);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Records the first argument of any handler call whose first argument is an Exception, and
        /// returns null for every call.
        /// </summary>
        private IExceptionHandler ExceptionHandler() => Fake<IExceptionHandler>.Create(c =>
        {
            if (c.InArgs.Length > 0 && c.InArgs[0] is Exception)
                _handled.Add((Exception)c.InArgs[0]);
            return null;
        });

        /// <summary>
        /// Builds a saved search with only its id, name and the shared Owner set.
        /// </summary>
        private static SavedSearch Search(Guid id, string name) => new SavedSearch { SavedSearchId = id, Name = name, OwnerId = Owner };

        /// <summary>
        /// The saved-search list as its constructor makes it, with a collection view stand-in over its items.
        /// </summary>
        private SavedSearchesViewModel SavedSearches(params SavedSearch[] searches) => SavedSearches(c => null, searches);

        /// <summary>
        /// Execute and Delete are enabled while any item is selected, Edit only when exactly one
        /// is, and Refresh always.
        /// </summary>
        private SavedSearchesViewModel SavedSearches(Func<IMethodCallMessage, object> view, params SavedSearch[] searches)
        {
            var vm = New<SavedSearchesViewModel>();
            var items = new ObservableRangeCollection<SavedSearchItem>();
            items.AddRange(searches.Select(s => new SavedSearchItem(s)));
            Set(vm, "_hiveCmsClient", _client);
            Set(vm, "_savedSearchCache", _cache);
            Set(vm, "_accountsClient", _accountsClient);
            Set(vm, "_savedSearchItems", items);
            // The collection view lists the items and hands every other call to the given handler;
            // this is how the filter test catches the predicate.
            Set(vm, "_savedSearchItemsView", View(items, view));
            Set(vm, "_executeCommand", new RelayCommand(Action(vm, "Execute"), Func(vm, "AnyItemSelected")));
            Set(vm, "_editCommand", new RelayCommand(Action(vm, "Edit"), Func(vm, "SingleItemSelected")));
            Set(vm, "_deleteCommand", new RelayCommand(Action(vm, "Delete"), Func(vm, "AnyItemSelected")));
            Set(vm, "_refreshCommand", new RelayCommand(Action(vm, "Refresh")));
            return vm;
        }

        /// <summary>
        /// Items are read back through the view's SourceCollection, which the collection view
        /// answers with the same collection the view model holds.
        /// </summary>
        private static IList<SavedSearchItem> Items(SavedSearchesViewModel vm) => (IList<SavedSearchItem>)vm.SavedSearchItems.SourceCollection;

        /// <summary>
        /// The save dialog's view model as its constructor makes it, with the groups its group view lists. It is shown in
        /// no window: IWindow names the WPF Window, so no stand-in of it can be made under Mono.
        /// </summary>
        private SaveSearchViewModel SaveSearch(UpsertSavedSearchRequest request, params Group[] groups)
        {
            // The saved-search list starts empty; InitializeViewModelAsync fills it from the
            // server.
            var vm = New<SaveSearchViewModel>();
            var savedSearches = new ObservableRangeCollection<SavedSearch>();
            var groupItems = new ObservableRangeCollection<Group>();
            groupItems.AddRange(groups);
            Set(vm, "_accountsClient", _accountsClient);
            Set(vm, "_hiveCmsClient", _client);
            Set(vm, "_savedSearchCache", _cache);
            Set(vm, "_upsertSavedSearchRequest", request);
            // SelectedGroups is set by name like the private fields, and starts as an empty list
            // that the tests add to.
            Set(vm, "SelectedGroups", new List<Group>());
            Set(vm, "_groups", groupItems);
            Set(vm, "_savedSearches", savedSearches);
            Set(vm, "_collectionView", View(savedSearches, c => null));
            Set(vm, "_groupItemsCollectionView", View(groupItems, c => null));
            Set(vm, "_selectGroupsCommand", new RelayCommand(Action(vm, "SelectGroups")));
            Set(vm, "_saveCommand", new RelayCommand(Action(vm, "Save"), Func(vm, "CanSave")));
            Set(vm, "_removeGroupsCommand", new RelayCommand(Action(vm, "RemoveGroups"), Func(vm, "CanRemoveGroups")));
            // The exception handler is set through its property, unlike the fields set by name
            // above.
            vm.ExceptionHandler = ExceptionHandler();
            return vm;
        }

        /// <summary>
        /// A group picker starting on page 1 with no groups listed.
        /// </summary>
        private GroupSelectorViewModel GroupSelector()
        {
            var vm = New<GroupSelectorViewModel>();
            var items = new ObservableRangeCollection<SelectableAndCheckableDataItem<Group>>();
            Set(vm, "_accountsClient", _accountsClient);
            Set(vm, "_groupItems", items);
            Set(vm, "_currentPage", 1);
            // These command properties are read-only, so they are filled through the fields behind
            // them, each bound to the view model's own private methods.
            Set(vm, "<LoadMoreGroupsCommand>k__BackingField", new RelayCommand(Action(vm, "LoadMoreGroups"), Func(vm, "CanLoadMore")));
            Set(vm, "<SearchGroupsCommand>k__BackingField", new RelayCommand(Action(vm, "SearchGroups")));
            Set(vm, "<SelectGroupsCommand>k__BackingField", new RelayCommand(Action(vm, "SelectGroups")));
            return vm;
        }

        /// <summary>
        /// The ids passed in are the users who already have access and are never listed.
        /// </summary>
        private UserSelectorViewModel UserSelector(IEnumerable<Guid> selectedUserIds)
        {
            var vm = New<UserSelectorViewModel>();
            Set(vm, "_accountsClient", _accountsClient);
            Set(vm, "_selectedUserIds", selectedUserIds);
            // The roles start empty; InitializeViewModelAsync fills them.
            Set(vm, "_roles", new List<LibraryRole>());
            Set(vm, "UserItems", new ObservableRangeCollection<SelectableAndCheckableDataItem<User>>());
            // Ok takes the dialog window as its parameter, so its command is a RelayCommand of
            // IWindow; the tests run it with null.
            Set(vm, "_okCommand", new RelayCommand<IWindow>((Action<IWindow>)Delegate.CreateDelegate(typeof(Action<IWindow>), vm, "Ok")));
            Set(vm, "_searchUserCommand", new RelayCommand(Action(vm, "Search")));
            // LoadMore reads CanLoadMore, which turns false once a page comes back short, as after
            // 45 users.
            Set(vm, "_loadMoreUsersCommand", new RelayCommand(Action(vm, "LoadMoreUser"), () => vm.CanLoadMore));
            return vm;
        }

        /// <summary>
        /// Makes an instance without running any constructor, so every field starts at its default
        /// until Set fills it.
        /// </summary>
        private static T New<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        private static Action Action(object target, string method) => (Action)Delegate.CreateDelegate(typeof(Action), target, method);

        private static Func<bool> Func(object target, string method) => (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), target, method);

        /// <summary>
        /// Sets a field of any access level, looking up through the base types; the first match
        /// wins and the search stops there.
        /// </summary>
        private static void Set(object target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }

            // A name found on no type in the chain ends the test with MissingFieldException.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// A collection view stand-in (the WPF one cannot be made under Mono): it lists its source and hands every
        /// other call to the handler.
        /// </summary>
        private static ICollectionView View(IEnumerable source, Func<IMethodCallMessage, object> handler) => Fake<ICollectionView>.Create(c =>
        {
            // Enumeration and SourceCollection are answered with the source itself; every other
            // member, such as the Filter setter, goes to the handler.
            if (c.MethodName == "GetEnumerator") return source.GetEnumerator();
            if (c.MethodName == "get_SourceCollection") return source;
            return handler(c);
        });

        /// <summary>
        /// Checks the condition every 50 ms, up to 100 times (about 5 s), then asserts it, so a
        /// condition that is never met fails the test instead of hanging.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        #endregion
    }
}
