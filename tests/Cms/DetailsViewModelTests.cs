/*
 * Drives ContentDetailsViewModel through its public async methods and commands, while a real
 * content client talks to TestServer, which answers each "METHOD path" key given to Reply and
 * records every request. Details builds the view model without its constructor and fills its
 * private fields by reflection, using Fake for the two collection views, the reviews and
 * attachments panels and the tag cache. Each test registers replies, clears the recorded requests
 * where only later traffic matters, acts, and then checks the sent paths in order along with the
 * private type and parameter lists. The panels write into _panels, and the parameter view hands
 * its filter to _parameterFilter, so both are read after the view model has run.
 */
using System;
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

namespace Program.Tests.Cms
{
    /// <summary>
    /// The details of a content through ContentDetailsViewModel, on the content client
    /// built as the program builds it (a HiveCmsHttpClient) against a small CMS server on 127.0.0.1 that answers each
    /// route with its own reply and records the requests: choosing a content (its details, its tags checked against
    /// the organization's tags, the reviews and attachments panels handed the content, the family types of its newest
    /// Revit version with the properties of the first), the version buttons, more types on scroll, the type and
    /// parameter filters.
    /// </summary>
    public class DetailsViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets its own
        /// server, client and ids.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;
        /// <summary>
        /// Fresh ids per test; _door and _wide are family type ids listed by the names routes, and
        /// _block is a component id used for drawing versions.
        /// </summary>
        private readonly Guid _contentId = Guid.NewGuid();
        private readonly Guid _door = Guid.NewGuid();
        private readonly Guid _wide = Guid.NewGuid();
        private readonly Guid _block = Guid.NewGuid();
        /// <summary>
        /// One entry per UpdateViewModelAsync call, written as the panel name, a space and the
        /// content name, in call order.
        /// </summary>
        private readonly List<string> _panels = new List<string>();
        /// <summary>
        /// The last predicate the view model assigned to the parameter view's Filter; the fake view
        /// never applies it, so tests call it on properties directly.
        /// </summary>
        private Predicate<object> _parameterFilter;

        public DetailsViewModelTests()
        {
            // Set before signing in, so that the sign-in requests made against the same server get
            // a JSON body back.
            _cms.Reply("{}");
            // The base address ends in "cms", which is why every recorded path starts with "/cms".
            _http = new HiveCmsHttpClient(_cms.Root + "cms");
            var auth = new AuthenticationTools(_cms.Root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // A test class constructor cannot await, so the sign-in is waited on synchronously.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            // Drops the sign-in traffic, so that Paths afterwards holds only the view model's
            // requests.
            _cms.Requests.Clear();
            // Only the content client is supplied and every other client argument is null, so the
            // calls these tests make must stay on the content client.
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
        /// Path of the test content; ReplyDetails and Names build their route keys on it.
        /// </summary>
        private string Route => "/cms/api/v3/content/" + _contentId;

        /// <summary>
        /// JSON of one page of results, for example Page(1, 2, 3, a, b) gives
        /// {"Items":[a,b],"Page":1,"PageSize":2,"TotalCount":3}: two of three items, which leaves
        /// one for a later page.
        /// </summary>
        private static string Page(int page, int pageSize, int total, params string[] items)
            => "{\"Items\":[" + string.Join(",", items) + "],\"Page\":" + page + ",\"PageSize\":" + pageSize + ",\"TotalCount\":" + total + "}";

        /// <summary>
        /// The name is placed unescaped, so it must hold no quote or backslash.
        /// </summary>
        private static string Item(Guid id, string name) => "{\"Id\":\"" + id + "\",\"Name\":\"" + name + "\"}";

        private static string Property(string name, string value) => "{\"Name\":\"" + name + "\",\"Value\":\"" + value + "\"}";

        /// <summary>
        /// A reply key has no query string; the asserted paths append "?page=1&amp;pagesize=1000"
        /// to it.
        /// </summary>
        private static string Properties(Guid componentId) => "GET /cms/api/v3/content/components/" + componentId + "/properties";

        private string Names(int version) => "GET " + Route + "/file/" + version + "/components/names";

        /// <summary>
        /// The details as their constructor leaves them (the constructor cannot run under Mono: it makes the type and
        /// parameter views with WPF's CollectionViewSource; here the parameter view keeps the filter it is given):
        /// page size 2, the organization knows the tag "Door", the reviews and attachments panels record the content
        /// they are handed.
        /// </summary>
        private ContentDetailsViewModel Details()
        {
            // GetUninitializedObject runs neither the constructor nor field initializers, so every
            // field the tested methods read has to be set below or it stays null.
            var vm = (ContentDetailsViewModel)FormatterServices.GetUninitializedObject(typeof(ContentDetailsViewModel));
            SetField(vm, "_selectedContentIds", new List<Guid>());
            // A page size of 2 is why the names requests carry pagesize=2, and why the three types
            // of version 2 need two pages.
            SetField(vm, "_typesPageSize", 2);
            SetField(vm, "_revitFamilyTypes", new ObservableRangeCollection<IdName>());
            SetField(vm, "_revitParameters", new ObservableRangeCollection<ContentFileComponentProperty>());
            // The type view answers every call with null or the return type's default.
            SetField(vm, "_revitFamilyTypesCollectionView", Fake<ICollectionView>.Create(c => null));
            // The parameter view only captures the predicate assigned to its Filter.
            SetField(vm, "_revitParameterCollectionView", Fake<ICollectionView>.Create(c =>
            {
                if (c.MethodName == "set_Filter") _parameterFilter = (Predicate<object>)c.Args[0];
                return null;
            }));
            SetField(vm, "_detailReviews", Fake<IContentDetailReviewsViewModel>.Create(c => Panel("reviews", c)));
            SetField(vm, "_detailAttachments", Fake<IContentDetailAttachmentsViewModel>.Create(c => Panel("attachments", c)));
            // The command runs the private LoadParametersAsync, bound to this instance through
            // Method.
            SetField(vm, "<ShowAllOfThisTypeAction>k__BackingField", new CommandAction(new AsyncCommand(_ => Method<Func<Task>>(vm, "LoadParametersAsync")())));
            // Clears FamilyTypeFilter before UpdateRevitFamilies, so the following names request
            // goes out with an empty name.
            SetField(vm, "<RevitContentTypeAction>k__BackingField", new CommandAction(new AsyncCommand(_ => { vm.FamilyTypeFilter = null; return vm.UpdateRevitFamilies(); })));
            var tags = new List<MyTag> { new MyTag { Id = Guid.NewGuid(), Name = "Door" } };
            // Only GetEnumerator is answered, so enumerating Tags yields just the one "Door" tag;
            // every other cache member returns null or a default.
            vm.Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Tags"
                ? Fake<ITagCache>.Create(t => t.MethodName == "GetEnumerator" ? (object)tags.GetEnumerator() : null) : null);
            vm.Client = _client;
            return vm;
        }

        /// <summary>
        /// Records only UpdateViewModelAsync and returns a completed task, so the view model's
        /// await goes on at once; other panel calls get defaults from Fake.
        /// </summary>
        private object Panel(string name, IMethodCallMessage call)
        {
            if (call.MethodName != "UpdateViewModelAsync")
                return null;
            _panels.Add(name + " " + ((ContentDetails)call.Args[0]).Name);
            return Task.CompletedTask;
        }

        /// <summary>A door family saved as versions 1 and 2 (.rfa) and as a drawing (version 3, .dwg); tags "Door" and "Mine".</summary>
        private void ReplyDetails()
        {
            // The highest .rfa version is 2, so version 2's types are the ones read; version 3 is
            // a .dwg file.
            _cms.Reply("GET " + Route + "/details", "{\"Id\":\"" + _contentId + "\",\"Name\":\"Door\",\"Tags\":[\"Door\",\"Mine\"],\"ContentFiles\":["
                + "{\"FileName\":\"Door.rfa\",\"Version\":1},{\"FileName\":\"Door.rfa\",\"Version\":2},{\"FileName\":\"Door.dwg\",\"Version\":3}]}");
            // Two types are listed with a total of 3, which leaves page 2 for LoadMoreTypes.
            _cms.Reply(Names(2), Page(1, 2, 3, Item(_door, "900x2100"), Item(_wide, "1200x2100")));
            // The empty Height value is what HideEmptyParameters acts on in the last test.
            _cms.Reply(Properties(_door), Page(1, 1000, 2, Property("Width", "900"), Property("Height", "")));
            _cms.Reply(Properties(_wide), Page(1, 1000, 1, Property("Width", "1200")));
        }

        /// <summary>
        /// Details are built before the replies exist, but no request is sent until
        /// SetSelectedContentIdsAsync, which is awaited to its end.
        /// </summary>
        private async Task<ContentDetailsViewModel> Shown()
        {
            var vm = Details();
            ReplyDetails();
            await vm.SetSelectedContentIdsAsync(new[] { _contentId });
            return vm;
        }

        /// <summary>
        /// Reads the private list itself rather than a view, because the fake views never list
        /// anything.
        /// </summary>
        private static List<string> Types(ContentDetailsViewModel vm) => Field<IEnumerable<IdName>>(vm, "_revitFamilyTypes").Select(t => t.Name).ToList();

        private static List<string> Parameters(ContentDetailsViewModel vm) => Field<IEnumerable<ContentFileComponentProperty>>(vm, "_revitParameters").Select(p => p.Name + "=" + p.Value).ToList();

        [Fact]
        public async Task Choosing_a_content_shows_its_details_tags_panels_and_the_types_and_properties_of_its_newest_revit_version()
        {
            var vm = await Shown();

            // Three requests in this order: the details, the first page of version 2's names, and
            // the properties of the first type listed; _wide's properties are never asked for.
            Assert.Equal(new[]
            {
                "GET " + Route + "/details?excludeProperties=False&excludeContentFileComponents=False",
                Names(2) + "?name=&page=1&pagesize=2",
                Properties(_door) + "?page=1&pagesize=1000",
            }, _cms.Paths);
            Assert.Equal(ContentSelection.Single, vm.Selection);
            Assert.Equal("Door", vm.Content.Name);
            // "Door" is an organization tag; "Mine" is not and stays on the content.
            Assert.Equal(new[] { "Door" }, vm.ValidatedTags);
            Assert.Equal(new[] { "Mine" }, vm.Content.Tags);
            Assert.Equal(new[] { "reviews Door", "attachments Door" }, _panels);
            // Revit versions are listed highest first, and the .dwg file's version goes to
            // AcadVersions instead.
            Assert.Equal(new[] { 2, 1 }, vm.RevitVersions);
            Assert.Equal(new[] { 3 }, vm.AcadVersions);
            Assert.Equal(2, vm.SelectedRevitFile.Version);
            Assert.True(vm.IsFamilyFileSelected);
            Assert.Equal(new[] { "900x2100", "1200x2100" }, Types(vm));
            // The total comes from TotalCount (3), not from the two items actually listed.
            Assert.Equal(3, vm.TotalRevitTypes);
            // The first listed type is selected, and that is why _door's properties were read.
            Assert.Equal("900x2100", vm.SelectedRevitFamilyType.Name);
            Assert.Equal(new[] { "Width=900", "Height=" }, Parameters(vm));
            Assert.True(vm.HasRevitProperties);
            Assert.True(vm.AreFamiliesLoaded);
        }

        [Fact]
        public async Task Choosing_a_drawing_after_a_family_drops_the_family_types_and_shows_the_drawings_components()
        {
            var vm = await Shown();
            var drawing = Guid.NewGuid();
            string route = "/cms/api/v3/content/" + drawing;
            _cms.Reply("GET " + route + "/details", "{\"Id\":\"" + drawing + "\",\"Name\":\"Plan\",\"ContentFiles\":[{\"FileName\":\"Plan.dwg\",\"Version\":4}]}");
            _cms.Reply("GET " + route + "/file/4/components/names", Page(1, 2, 1, Item(_block, "DOOR-BLK")));
            _cms.Reply(Properties(_block), Page(1, 1000, 1, Property("Layer", "A-DOOR")));
            // Clears the requests so that only the drawing's traffic is checked below.
            _cms.Requests.Clear();

            await vm.SetSelectedContentIdsAsync(new[] { drawing });

            Assert.Equal("Plan", vm.Content.Name);
            Assert.Empty(vm.RevitVersions);
            Assert.Null(vm.SelectedRevitFile);
            Assert.False(vm.IsFamilyFileSelected);
            Assert.False(vm.AreFamiliesLoaded);
            Assert.False(vm.HasRevitProperties);
            Assert.Empty(vm.ValidatedTags);
            // Checked with Contains rather than Equal, since other requests may have been recorded
            // too.
            Assert.Contains("GET " + route + "/file/4/components/names?name=&page=1&pagesize=2", _cms.Paths);
            // The family's types asked for while the new content was set in are not shown (the new content has no such file).
            await Task.Delay(200);
            // The lists hold the drawing's version 4 component and its Layer property; nothing
            // from the family is left in them.
            Assert.Equal(new[] { "DOOR-BLK" }, Types(vm));
            Assert.Equal(new[] { "Layer=A-DOOR" }, Parameters(vm));
            Assert.True(vm.HasAcadVersionInfo);
            // Each selection hands its content to both panels, and _panels is never cleared, so
            // both contents appear.
            Assert.Equal(new[] { "reviews Door", "attachments Door", "reviews Plan", "attachments Plan" }, _panels);
        }

        [Fact]
        public async Task None_or_several_contents_read_no_details()
        {
            // No replies are registered here, so a details request would show up in Paths.
            var vm = Details();
            await vm.SetSelectedContentIdsAsync(new[] { _contentId, Guid.NewGuid() });
            Assert.Equal(ContentSelection.Multiple, vm.Selection);
            await vm.SetSelectedContentIdsAsync(new Guid[0]);
            Assert.Equal(ContentSelection.None, vm.Selection);
            // Neither two ids nor none leads to a request.
            Assert.Empty(_cms.Paths);
            Assert.Null(vm.Content);
            Assert.Empty(_panels);
        }

        [Fact]
        public async Task Version_buttons_show_the_components_and_properties_of_the_chosen_version()
        {
            // Requests are cleared after the initial selection, so the asserted paths begin with
            // the first version button.
            var vm = await Shown();
            _cms.Requests.Clear();
            _cms.Reply(Names(1), Page(1, 2, 1, Item(_wide, "1200x2100")));
            _cms.Reply(Names(3), Page(1, 2, 1, Item(_block, "DOOR-BLK")));
            _cms.Reply(Properties(_block), Page(1, 1000, 1, Property("Layer", "A-DOOR")));

            // Choosing version 1 selects that file, sets FamilyVersionFilter, lists its one type
            // and reads that type's properties.
            await vm.LoadFamilyTypes(1);
            Assert.Equal(1, vm.SelectedRevitFile.Version);
            Assert.Equal(1, vm.FamilyVersionFilter);
            Assert.Equal(new[] { "1200x2100" }, Types(vm));
            Assert.Equal(new[] { "Width=1200" }, Parameters(vm));

            // Version 3 is the drawing, so its component's properties are shown and the drawing
            // flags become true.
            await vm.LoadProperties(3);
            Assert.Equal(new[] { Names(1) + "?name=&page=1&pagesize=2", Properties(_wide) + "?page=1&pagesize=1000",
                Names(3) + "?name=&page=1&pagesize=2", Properties(_block) + "?page=1&pagesize=1000" }, _cms.Paths);
            Assert.Equal(new[] { "DOOR-BLK" }, Types(vm));
            Assert.Equal(new[] { "Layer=A-DOOR" }, Parameters(vm));
            Assert.True(vm.HasAcadVersionInfo);
            Assert.True(vm.HasAcadProperties);

            // A version the content has no Revit file of: no file, no types asked for.
            _cms.Requests.Clear();
            await vm.LoadFamilyTypes(3);
            Assert.Null(vm.SelectedRevitFile);
            Assert.False(vm.IsFamilyFileSelected);
            Assert.Empty(_cms.Paths);
        }

        [Fact]
        public async Task More_types_are_read_page_after_page_until_all_are_listed()
        {
            var vm = await Shown();
            _cms.Requests.Clear();
            // Page 2 repeats 1200x2100, which page 1 already listed, and adds 1500x2100; with a
            // total of 3, everything is listed after this page.
            _cms.Reply(Names(2), Page(2, 2, 3, Item(_wide, "1200x2100"), Item(_block, "1500x2100")));

            await vm.LoadMoreTypes();
            await vm.LoadMoreTypes();

            // Page 2 once: the type already listed is not added twice, then all 3 are listed.
            Assert.Equal(new[] { Names(2) + "?name=&page=2&pagesize=2" }, _cms.Paths);
            Assert.Equal(new[] { "900x2100", "1200x2100", "1500x2100" }, Types(vm));
        }

        [Fact]
        public async Task The_type_filter_asks_for_matching_types_and_clearing_it_lists_all_again()
        {
            var vm = await Shown();
            _cms.Requests.Clear();

            // The filter text is sent as the name parameter, so this call asks for name=1200.
            vm.FamilyTypeFilter = "1200";
            await vm.UpdateRevitFamilies();
            // The command clears the filter and asks for page 1 again with an empty name.
            await ((AsyncCommand)vm.RevitContentTypeAction.Command).ExecuteAsync(null);

            Assert.Equal(new[] { Names(2) + "?name=1200&page=1&pagesize=2", Names(2) + "?name=&page=1&pagesize=2" },
                _cms.Paths.Where(p => p.Contains("/names")));
            Assert.Null(vm.FamilyTypeFilter);
        }

        [Fact]
        public async Task Showing_all_of_a_type_reads_its_properties_which_the_parameter_filter_narrows()
        {
            var vm = await Shown();
            // Selects _wide, so the command reads that type's properties rather than _door's.
            vm.SelectedRevitFamilyType = new IdName(_wide, "1200x2100");
            await ((AsyncCommand)vm.ShowAllOfThisTypeAction.Command).ExecuteAsync(null);
            Assert.Equal(Properties(_wide) + "?page=1&pagesize=1000", _cms.Paths.Last());
            Assert.Equal(new[] { "Width=1200" }, Parameters(vm));

            var width = new ContentFileComponentProperty { Name = "Width", Value = "900" };
            var height = new ContentFileComponentProperty { Name = "Height", Value = "" };
            // The lower-case "wid" keeps Width, so this filter does not require the case to match;
            // Height does not contain it.
            vm.ParameterFilter = "wid";
            Assert.True(_parameterFilter(width));
            Assert.False(_parameterFilter(height));
            // An empty filter keeps every property, including the one with an empty value.
            vm.ParameterFilter = "";
            Assert.True(_parameterFilter(height));
            // Hiding empty parameters drops Height on its value alone, while Width is still kept.
            vm.HideEmptyParameters = true;
            Assert.False(_parameterFilter(height));
            Assert.True(_parameterFilter(width));
        }

        /// <summary>
        /// Looks the field up on ContentDetailsViewModel itself; a wrong name makes GetField return
        /// null, and the call then throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object target, string name) where T : class
            => (T)typeof(ContentDetailsViewModel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Binds a private instance method to the target; if T's signature does not match the
        /// method, CreateDelegate throws.
        /// </summary>
        private static T Method<T>(object target, string name) where T : class
            => (T)(object)Delegate.CreateDelegate(typeof(T), target, target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance));

        /// <summary>
        /// With these flags only fields declared on ContentDetailsViewModel are found, not private
        /// fields of a base class.
        /// </summary>
        private static void SetField(object target, string name, object value)
            => typeof(ContentDetailsViewModel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}
