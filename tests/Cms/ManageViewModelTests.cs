/*
 * Exercises the Manage view models for tags, saved searches, libraries and Revit categories over
 * real clients and caches that all share one HTTP client. The constructor signs in, wires the
 * clients into a HiveCmsClient and a CacheManager, and registers one canned list per GET route.
 * Each test builds a view model with Manage, acts through its commands or async methods, then
 * reads the server's record. Changes keeps only the writes, and Paths gives the GET count for each
 * list route. Exceptions the view models pass to their handler are collected in _handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.ViewModels;
using Program.Tests.Account;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The home screen's Manage windows through their view models, given the program's client and
    /// caches (the windows take them from the container) over a small CMS server on 127.0.0.1: a change goes to its
    /// route with the name typed and the list is reloaded; a change the server does not serve is disabled.
    /// </summary>
    public class ManageViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;
        private readonly CacheManager _caches;
        /// <summary>
        /// Filled by the handler that Manage installs, under a lock, and read by the tests only
        /// after they have polled or awaited.
        /// </summary>
        private readonly List<Exception> _handled = new List<Exception>();
        /// <summary>
        /// Id of the one tag the server lists, so a rename must PUT to this id.
        /// </summary>
        private readonly Guid _steel = Guid.NewGuid();
        /// <summary>
        /// Used both as the one library's id and as the one saved search's id, so the DELETE and
        /// PUT routes both end with it.
        /// </summary>
        private readonly Guid _doors = Guid.NewGuid();
        /// <summary>
        /// The saved search's only group, which a rename has to send back unchanged.
        /// </summary>
        private readonly Guid _groupId = Guid.NewGuid();

        public ManageViewModelTests()
        {
            // A reply with no route is registered before sign-in, because AuthenticationTools
            // below talks to the same server root.
            _cms.Reply("{}");
            _http = new HiveCmsHttpClient(_cms.Root + "cms");
            var auth = new AuthenticationTools(_cms.Root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // The constructor cannot await, so the sign-in is blocked on until it completes.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            var handler = Fake<IExceptionHandler>.Create(c => null);
            var tags = new TagClient(_http, auth);
            var libraries = new LibraryClient(_http, auth);
            var searches = new SavedSearchClient(_http, auth);
            var categories = new RevitCategoryClient(_http, auth);
            // Only the library, saved-search and tag client slots are filled; the other slots stay
            // null.
            _client = new HiveCmsClient(null, null, null, libraries, null, searches, null, null, tags, null, null, null, null, null, null, null, null);
            // Each cache wraps the same client instance the HiveCmsClient holds, so the reloads
            // after a change hit the same recorded routes.
            _caches = new CacheManager(null, new LibraryCache(libraries, handler), new MyTagCache(tags, handler), new RevitCategoryCache(categories, handler),
                new SavedSearchCache(searches, handler), null, null, null, null);
            // Each list has exactly one item, so the tests can use Items.Single() to pick the
            // selection.
            _cms.Reply("GET /cms/api/v3/tags/my", "[{\"Id\":\"" + _steel + "\",\"Name\":\"steel\"}]");
            _cms.Reply("GET /cms/api/Library/my", "[{\"Id\":\"" + _doors + "\",\"Name\":\"Doors\"}]");
            _cms.Reply("GET /cms/api/v3/savedsearch", "[{\"Name\":\"My doors\",\"SavedSearchId\":\"" + _doors + "\",\"Description\":\"all doors\",\"Scope\":1,\"GroupIds\":[\"" + _groupId + "\"]}]");
            _cms.Reply("GET /cms/api/Revit/Categories", "[{\"Id\":7,\"Name\":\"Doors\"}]");
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// Sets the properties the container would otherwise supply; the handler stores each
        /// exception it receives (its first argument) and returns null.
        /// </summary>
        private T Manage<T>() where T : ViewModelBase, new()
            => new T { Client = _client, Cache = _caches, ExceptionHandler = Fake<IExceptionHandler>.Create(c => { lock (_handled) _handled.Add((Exception)c.Args[0]); return null; }) };

        /// <summary>
        /// Each request becomes "METHOD path body", leaving out GETs, so the reloads do not disturb
        /// the comparison of the writes.
        /// </summary>
        private List<string> Changes() => _cms.Requests.Where(r => r.Method != "GET").Select(r => r.Method + " " + r.PathAndQuery + " " + r.Body).ToList();

        [Fact]
        public async Task A_tag_is_added_and_renamed_with_the_name_typed_and_the_tags_are_reloaded_after_each()
        {
            var vm = Manage<ManageTagViewModel>();
            await vm.Items.RefreshAsync();
            // With an empty Name, Add is disabled.
            Assert.False(vm.AddCommand.CanExecute(null));

            vm.Name = "concrete";
            Assert.True(vm.AddCommand.CanExecute(null));
            await vm.AddAsync();
            vm.SelectedItem = vm.Items.Single();
            vm.Name = "stainless steel";
            await vm.RenameAsync();

            Assert.Equal(new[] { "POST /cms/api/v3/tags {\"Name\":\"concrete\"}", "PUT /cms/api/v3/tags/" + _steel + " {\"Name\":\"stainless steel\"}" }, Changes());
            // Three list GETs: the first RefreshAsync, then one reload after the add and one after
            // the rename.
            Assert.Equal(3, _cms.Paths.Count(p => p == "GET /cms/api/v3/tags/my"));
            // Name is cleared after a change succeeds; compare the failed add in the last test,
            // where it stays.
            Assert.Null(vm.Name);
            // The tag client serves no delete.
            Assert.False(vm.DeleteCommand.CanExecute(null));
        }

        [Fact]
        public async Task A_saved_search_renamed_keeps_its_scope_description_and_groups_and_a_library_is_deleted()
        {
            var searches = Manage<ManageSavedSearchViewModel>();
            await searches.Items.RefreshAsync();
            searches.SelectedItem = searches.Items.Single();
            searches.Name = "Doors (all)";
            await searches.RenameAsync();

            var libraries = Manage<ManageMyLibraryViewModel>();
            await libraries.Items.RefreshAsync();
            libraries.SelectedItem = libraries.Items.Single();
            Assert.True(libraries.DeleteCommand.CanExecute(null));
            await libraries.DeleteAsync();

            // Only the rename sends a PUT, because the library change is a DELETE.
            var put = _cms.Requests.Single(r => r.Method == "PUT");
            Assert.Equal("/cms/api/v3/savedsearch/" + _doors, put.PathAndQuery);
            // The body is parsed rather than compared as a string, because only these four fields
            // are checked.
            var body = Newtonsoft.Json.Linq.JObject.Parse(put.Body);
            Assert.Equal("Doors (all)", (string)body["Name"]);
            Assert.Equal("all doors", (string)body["Description"]);
            Assert.Equal(1, (int)body["Scope"]);
            Assert.Equal(_groupId, (Guid)body["GroupIds"][0]);
            Assert.Equal("DELETE /cms/api/Library/" + _doors, _cms.Paths.Single(p => p.StartsWith("DELETE")));
            // The deleted item is no longer selected.
            Assert.Null(libraries.SelectedItem);
            // Two list GETs: the first refresh and one reload after the delete.
            Assert.Equal(2, _cms.Paths.Count(p => p == "GET /cms/api/Library/my"));
        }

        [Fact]
        public async Task Categories_are_only_listed_and_a_failed_change_goes_to_the_exception_handler()
        {
            var categories = Manage<ManageRevitCategoryViewModel>();
            categories.RefreshCommand.Execute(null);
            // The command does not return a task, so the test polls for up to 100 × 50 ms, about 5
            // s, until the list fills.
            for (int i = 0; i < 100 && categories.Items.Count == 0; i++) await Task.Delay(50);
            categories.SelectedItem = categories.Items.Single();
            categories.Name = "Windows";
            // A selection and a name are both present, yet add, rename and delete all stay
            // disabled.
            Assert.False(categories.AddCommand.CanExecute(null));
            Assert.False(categories.RenameCommand.CanExecute(null));
            Assert.False(categories.DeleteCommand.CanExecute(null));

            var tags = Manage<ManageTagViewModel>();
            tags.Name = "concrete";
            // Stopping the server makes the add's request fail.
            _cms.Dispose();
            tags.AddCommand.Execute(null);
            // The add is started through its command without awaiting, so the test waits for the
            // handler to record the failure.
            for (int i = 0; i < 100 && _handled.Count == 0; i++) await Task.Delay(50);

            Assert.Single(_handled);
            // IsBusy is cleared even after the failure.
            Assert.False(tags.IsBusy);
            Assert.Equal("concrete", tags.Name);
        }
    }
}
