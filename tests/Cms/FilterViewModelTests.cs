using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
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
    /// The filter pane of HIVE CMS through its view model, with its pickers on
    /// the program's caches and the content client over a CMS server stood in by a TestServer: the filters building
    /// the search request, the search sent and its contents returned, clearing the filters, the sort. The pickers'
    /// constructors cannot run under Mono (the picker base builds its list view with WPF's CollectionViewSource), so
    /// they are made as those constructors leave them; the pane itself is made by its constructor.
    /// </summary>
    public class FilterViewModelTests : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;

        private readonly Guid _doors = Guid.NewGuid(), _steel = Guid.NewGuid(), _library = Guid.NewGuid();

        public FilterViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _cms.Requests.Clear();
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        private static readonly IExceptionHandler NoHandler = Fake<IExceptionHandler>.Create(c => null);

        /// <summary>
        /// A picker as its constructor leaves it on the given cache (its list view, a WPF collection view, a stand-in).
        /// </summary>
        private static TVm Picker<TVm, S>(ICache<S> cache) where TVm : ItemSelectorViewModelBase<CheckableDataItem<S>, S>
        {
            var vm = (TVm)FormatterServices.GetUninitializedObject(typeof(TVm));
            var b = typeof(ItemSelectorViewModelBase<CheckableDataItem<S>, S>);
            b.GetField("Items", Any).SetValue(vm, new ObservableRangeCollection<CheckableDataItem<S>>());
            b.GetField("_cache", Any).SetValue(vm, cache);
            b.GetField("_itemsView", Any).SetValue(vm, Fake<ICollectionView>.Create(c => null));
            typeof(TVm).GetMethod("PopulateItems", Any).Invoke(vm, null);
            return vm;
        }

        private static string[] Checked<S>(IItemSelectorViewBase<CheckableDataItem<S>, S> vm) => vm.CheckedItems.Select(i => i.Text).ToArray();

        /// <summary>
        /// The pane as the program makes it, with its pickers on caches holding a few items each, the selected design
        /// application (Revit, AutoCAD or neither) and the program's content client.
        /// </summary>
        private FilterContentViewModel Pane(bool revit = false, bool acad = false)
        {
            var designApps = Fake<IDesignApplicationManager>.Create(c =>
                c.MethodName == "get_IsSelectedDesignApplicationRevit" ? (object)revit :
                c.MethodName == "get_IsSelectedDesignApplicationAcad" ? (object)acad : null);
            return new FilterContentViewModel(designApps,
                Picker<TagSelectorViewModel, MyTag>(new MyTagCache(null, NoHandler) { new MyTag { Id = _doors, Name = "doors" }, new MyTag { Id = _steel, Name = "steel" } }),
                Picker<LibrarySelectorViewModel, MyLibrary>(new LibraryCache(null, NoHandler) { new MyLibrary { Id = _library, Name = "Our doors" }, new MyLibrary { Id = Guid.NewGuid(), Name = "Walls" } }),
                Picker<RevitCategorySelectorViewModel, RevitCategory>(new RevitCategoryCache(null, NoHandler) { new RevitCategory { Id = 1, Name = "Doors" }, new RevitCategory { Id = 2, Name = "Walls" } }),
                Picker<RevitFamilyHostSelectorViewModel, RevitFamilyHost>(new RevitFamilyHostCache(null, NoHandler) { new RevitFamilyHost { Id = 7, Name = "Wall" }, new RevitFamilyHost { Id = 8, Name = "Floor" } }),
                Picker<FileExtensionSelectorViewModel, IntIdName>(new FileExtensionCache(null, NoHandler) { new IntIdName(1) { Name = "RFA Files" }, new IntIdName(2) { Name = "DWG Files" } }),
                Picker<AcadCategorySelectorViewModel, AcadCategory>(new AcadCategoryCache(null, NoHandler) { new AcadCategory { Id = 3, Name = "Symbols" }, new AcadCategory { Id = 4, Name = "Blocks" } }),
                Picker<DisplayUnitSelectorViewModel, IntIdName>(null),
                Picker<FileVersionSelectorViewModel, IntIdName>(null))
            {
                Client = _client
            };
        }

        /// <summary>One item checked in every picker.</summary>
        private void CheckOneOfEach(FilterContentViewModel vm)
        {
            vm.TagSelectorViewModel.Select(new[] { _steel });
            vm.LibrarySelectorViewModel.Select(new[] { _library });
            vm.RevitCategorySelectorViewModel.Select(new[] { 2 });
            vm.RevitFamilyHostSelectorViewModel.Select(new[] { 8 });
            vm.FileExtensionSelectorViewModel.Select(new[] { "DWG Files" });
            vm.AcadCategorySelectorViewModel.Select(new[] { 3 });
            vm.DisplayUnitSelectorViewModel.Select(new[] { DisplayUnit.Metric });
            vm.FileVersionSelectorViewModel.SelectedFileVersion = 2;
        }

        [Fact]
        public async Task The_filters_build_the_search_and_the_search_returns_the_contents_found()
        {
            var vm = Pane();
            CheckOneOfEach(vm);
            vm.FilterContentByNotTagged = true;
            vm.OnlyRevitContent = true;
            vm.MinAvgRating = 4;
            vm.AddedStartDate = new DateTime(2024, 1, 1);
            vm.AddedEndDate = new DateTime(2024, 6, 30);
            vm.UpdatedStartDate = new DateTime(2025, 2, 1);
            vm.UpdatedBy = "ann";
            vm.AddedBy = "  ";
            vm.SortBy = SortContentBy.Rating;

            var found = Guid.NewGuid();
            _cms.Reply("{\"Contents\":[{\"Id\":\"" + found + "\",\"Name\":\"Steel door\"}]}");
            var contents = await vm.SearchAsync("door");

            Assert.Equal(found, contents.Single().Id);
            Assert.Equal("Steel door", contents.Single().Name);
            var sent = _cms.Requests.Single();
            Assert.Equal("POST /cms/api/v3/content/search", sent.Method + " " + sent.PathAndQuery);
            var body = JObject.Parse(sent.Body);
            Assert.Equal("door", (string)body["Name"]);
            Assert.Equal(new[] { _library }, body["LibraryIds"].Select(t => (Guid)t));
            Assert.Equal(new[] { _steel }, body["TagIds"].Select(t => (Guid)t));
            Assert.True((bool)body["NotTagged"]);
            Assert.Equal(new[] { 2 }, body["RevitCategoryIds"].Select(t => (int)t));
            Assert.Equal(new[] { 8 }, body["RevitFamilyHostIds"].Select(t => (int)t));
            Assert.Equal(new[] { 2 }, body["FileExtensionIds"].Select(t => (int)t));
            Assert.Equal(new[] { (int)DisplayUnit.Metric }, body["DisplayUnits"].Select(t => (int)t));
            Assert.Equal(new[] { 3 }, body["AcadCategoryIds"].Select(t => (int)t));
            Assert.Equal(2, (int)body["FileVersion"]);
            Assert.True((bool)body["OnlyRevitContent"]);
            Assert.False((bool)body["OnlyAcadContent"]);
            Assert.Equal(4, (int)body["MinAvgRating"]);
            Assert.Equal(new DateTime(2024, 1, 1), (DateTime)body["AddedStartDate"]);
            Assert.Equal(new DateTime(2024, 6, 30), (DateTime)body["AddedEndDate"]);
            Assert.Equal(new DateTime(2025, 2, 1), (DateTime)body["UpdatedStartDate"]);
            Assert.Equal(JTokenType.Null, body["UpdatedEndDate"].Type);
            // Blank author text is no filter; the sort field chosen is sent.
            Assert.Equal(JTokenType.Null, body["AddedBy"].Type);
            Assert.Equal("ann", (string)body["UpdatedBy"]);
            Assert.Equal((int)SortContentBy.Rating, (int)body["SortBy"]);

            // What the pane counts as applied: a rating, three dates, one author, one item in each of the five
            // counted pickers and the file version (display units, AutoCAD categories and the toggles are not counted).
            Assert.Equal(11, vm.GetAppliedFilterCount());
        }

        [Fact]
        public async Task With_no_filter_set_the_search_is_not_narrowed_and_a_failed_or_empty_search_is_told_apart()
        {
            var vm = Pane();

            _cms.Reply("{}");
            Assert.Empty(await vm.SearchAsync("door"));
            var body = JObject.Parse(_cms.Requests.Single().Body);
            foreach (var list in new[] { "LibraryIds", "TagIds", "RevitCategoryIds", "RevitFamilyHostIds", "FileExtensionIds", "DisplayUnits", "AcadCategoryIds" })
                Assert.Empty(body[list]);
            Assert.Equal(JTokenType.Null, body["MinAvgRating"].Type);
            Assert.Equal(0, (int)body["FileVersion"]);
            Assert.False((bool)body["NotTagged"]);
            Assert.Equal(0, vm.GetAppliedFilterCount());

            // The server failing is not taken for "nothing found": the search screen gets the error.
            _cms.Reply("{\"Message\":\"down\"}", 500);
            await Assert.ThrowsAsync<HttpRequestException>(() => vm.SearchAsync("door"));
        }

        [Fact]
        public void Clearing_the_filters_keeps_the_side_of_the_design_application_whose_content_alone_is_shown()
        {
            // Revit selected and only its content shown: the Revit filters stay, the AutoCAD side (with the file
            // extensions and the not-tagged flag) is cleared.
            var vm = Pane(revit: true);
            vm.IsCurrentDesignApplicationRevit = true;
            vm.OnlyRevitContent = true;
            CheckOneOfEach(vm);
            vm.FilterContentByNotTagged = true;
            vm.ClearFiltersCommand.Execute(null);
            Assert.Equal(new[] { "Walls" }, Checked(vm.RevitCategorySelectorViewModel));
            Assert.Equal(new[] { "Floor" }, Checked(vm.RevitFamilyHostSelectorViewModel));
            Assert.Empty(Checked(vm.AcadCategorySelectorViewModel));
            Assert.Empty(Checked(vm.FileExtensionSelectorViewModel));
            Assert.Equal(0, vm.FileVersionSelectorViewModel.SelectedFileVersion);
            Assert.False(vm.FilterContentByNotTagged);

            // AutoCAD selected and only its content shown: the AutoCAD categories stay, the Revit ones go.
            vm = Pane(acad: true);
            vm.IsCurrentDesignApplicationAcad = true;
            vm.OnlyAcadContent = true;
            CheckOneOfEach(vm);
            vm.FilterContentByNotTagged = true;
            vm.ClearFiltersCommand.Execute(null);
            Assert.Equal(new[] { "Symbols" }, Checked(vm.AcadCategorySelectorViewModel));
            Assert.True(vm.FilterContentByNotTagged);
            Assert.Empty(Checked(vm.RevitCategorySelectorViewModel));
            Assert.Empty(Checked(vm.RevitFamilyHostSelectorViewModel));
            Assert.Empty(Checked(vm.FileExtensionSelectorViewModel));
            Assert.Equal(0, vm.FileVersionSelectorViewModel.SelectedFileVersion);

            // Neither: both sides are cleared; tags and libraries are kept by clearing.
            vm = Pane();
            CheckOneOfEach(vm);
            vm.ClearFiltersCommand.Execute(null);
            Assert.Empty(Checked(vm.RevitCategorySelectorViewModel));
            Assert.Empty(Checked(vm.AcadCategorySelectorViewModel));
            Assert.Equal(new[] { "steel" }, Checked(vm.TagSelectorViewModel));
            Assert.Equal(new[] { "Our doors" }, Checked(vm.LibrarySelectorViewModel));
        }

        [Fact]
        public async Task The_file_version_picker_lists_the_two_versions_and_keeps_the_one_chosen()
        {
            var vm = Pane();
            var versions = vm.FileVersionSelectorViewModel;
            Assert.Equal(new[] { "Current", "Last Checked-In" }, versions.CheckedOrAllDataItems.Select(d => d.Name));
            Assert.Equal(0, versions.SelectedFileVersion);

            // Choosing a version checks it alone, shows it and keeps it.
            versions.SelectedFileVersion = 2;
            Assert.Equal(new[] { "Last Checked-In" }, Checked(versions));
            Assert.Equal("Last Checked-In", versions.DisplayText);
            Assert.Equal(2, versions.SelectedFileVersion);
            versions.SelectedFileVersion = 1;
            Assert.Equal(new[] { "Current" }, Checked(versions));

            // The version set before the pane opens is chosen when it initializes, and the picker is handed the
            // extensions the extension picker lists.
            vm = Pane();
            vm.PreSelectedFileVersion = 2;
            await vm.InitializeViewModelAsync();
            Assert.Equal(2, vm.FileVersionSelectorViewModel.SelectedFileVersion);
            Assert.Equal(new[] { "RFA Files", "DWG Files" }, vm.FileVersionSelectorViewModel.FileExtensions.Select(e => e.Name));
        }

        [Fact]
        public void Apply_and_clear_and_apply_tell_the_search_screen_and_close_hides_the_pane()
        {
            var vm = Pane();
            var told = new List<string>();
            vm.FiltersApplied += (s, e) => told.Add("applied");
            vm.OnClearFilters += (s, e) => told.Add("clear");
            vm.IsVisible = true;

            vm.ApplyFiltersCommand.Execute(null);
            vm.ClearAndApplyFiltersCommand.Execute(null);
            vm.CloseCommand.Execute(null);

            Assert.Equal(new[] { "applied", "clear" }, told);
            Assert.False(vm.IsVisible);

            // With no one listening, applying does nothing.
            Pane().ApplyFiltersCommand.Execute(null);
        }

        [Fact]
        public async Task Initializing_takes_the_design_application_and_offers_the_sorts()
        {
            var vm = Pane(revit: true);
            await vm.InitializeViewModelAsync();
            Assert.True(vm.IsCurrentDesignApplicationRevit);
            Assert.True(vm.OnlyRevitContent);
            Assert.False(vm.OnlyAcadContent);

            Assert.Equal(new[]
            {
                "Added date (newest first)", "Added date (oldest first)", "Updated date (newest first)", "Updated date (oldest first)",
                "Rating (highest first)", "Rating (lowest first)", "Name (A-Z)", "Name (Z-A)"
            }, vm.SortByItems.Select(i => i.DisplayName));
            Assert.Equal(new[] { "Descending", "Ascending" }, vm.SortByItems.Where(i => i.Value == SortContentBy.AddedDate).Select(i => i.Direction.ToString()));
            Assert.Equal(new[] { "Ascending", "Descending" }, vm.SortByItems.Where(i => i.Value == SortContentBy.Name).Select(i => i.Direction.ToString()));

            // The sort option picked is what the search sends, its direction with it.
            vm.SelectedSortByItem = vm.SortByItems[1];
            var request = vm.CreateSearchRequest("x");
            Assert.Equal(SortContentBy.AddedDate, request.SortBy);
            Assert.Equal("Ascending", request.SortDirection.ToString());
            vm.SelectedSortByItem = vm.SortByItems[0];
            Assert.Equal("Descending", vm.CreateSearchRequest("x").SortDirection.ToString());

            vm = Pane(acad: true);
            await vm.InitializeViewModelAsync();
            Assert.True(vm.OnlyAcadContent);
            Assert.False(vm.OnlyRevitContent);
        }
    }
}
