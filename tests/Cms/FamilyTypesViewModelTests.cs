using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// Choosing the Revit family types to load through
    /// RevitFamilyTypesSelectorViewModel, on the content client built as the program builds it (a HiveCmsHttpClient)
    /// against a TestServer standing in for the CMS server: the family's versions saved for the running Revit version,
    /// the types of the chosen version (.../file/{version}/components/names, a page at a time, more on scroll, or all of
    /// them), filtered by name, and the ticked types returned when the dialog is accepted.
    /// </summary>
    public class FamilyTypesViewModelTests : IDisposable
    {
        private static readonly Guid FamilyId = Guid.Parse("8c4c5cf4-0b43-4a55-9d8e-0f2f7a1b2c3d");
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;

        public FamilyTypesViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>A door family saved as versions 1 (Revit 2022), 2 and 3 (Revit 2023) and 4 (no Revit version).</summary>
        private static ContentDetails Family() => new ContentDetails
        {
            Id = FamilyId,
            Name = "Door",
            ContentFileDetails = new List<ContentFileDetails>
            {
                new ContentFileDetails { FileVersion = 1, VersionProperties = new AcadVersionModel { RevitApiVersion = 2022 } },
                new ContentFileDetails { FileVersion = 2, VersionProperties = new AcadVersionModel { RevitApiVersion = 2023 } },
                new ContentFileDetails { FileVersion = 3, VersionProperties = new AcadVersionModel { RevitApiVersion = 2023 } },
                new ContentFileDetails { FileVersion = 4 },
            },
        };

        private RevitFamilyTypesSelectorViewModel Selector(int revitVersion)
            => new RevitFamilyTypesSelectorViewModel(null, Family(), revitVersion) { Client = _client };

        private static string Page(int page, int total, IEnumerable<string> names)
            => "{\"Items\":[" + string.Join(",", names.Select(n => "{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"" + n + "\"}")) + "],\"Page\":" + page + ",\"PageSize\":50,\"TotalCount\":" + total + "}";

        private static IEnumerable<string> Names(int from, int count) => Enumerable.Range(from, count).Select(i => "Type " + i);

        private static string Route(int version, string name, int page)
            => "GET /cms/api/v3/content/" + FamilyId + "/file/" + version + "/components/names?name=" + name + "&page=" + page + "&pagesize=50";

        private List<string> Paths() { lock (_cms.Requests) return _cms.Requests.Select(r => r.Method + " " + r.PathAndQuery).ToList(); }

        /// <summary>Waits for a command that runs without being awaited (async void) to have sent the given requests and to be done.</summary>
        private async Task Settle(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
                await Task.Delay(25);
            Assert.True(done());
        }

        [Fact]
        public void The_versions_listed_are_those_saved_for_the_running_Revit_version_the_first_chosen()
        {
            var vm = Selector(2023);

            Assert.Equal(new int?[] { 2, 3 }, vm.Versions.Select(v => v.FileVersion));
            Assert.Same(vm.Versions[0], vm.SelectedVersion);

            // No version for that Revit: nothing chosen, and listing types asks the server nothing.
            var none = Selector(2024);
            Assert.Empty(none.Versions);
            Assert.Null(none.SelectedVersion);
            none.LoadFamilyTypes().GetAwaiter().GetResult();
            Assert.Empty(Paths());
        }

        [Fact]
        public async Task The_types_of_the_chosen_version_are_listed_a_page_at_a_time_more_on_scroll()
        {
            var vm = Selector(2023);
            vm.SelectedVersion = vm.Versions[1];
            _cms.Reply(Page(1, 52, Names(1, 50)));

            await vm.LoadFamilyTypes();

            Assert.Equal(new[] { Route(3, "", 1) }, Paths());
            Assert.Equal(Names(1, 50), vm.FilteredRevitFamilyTypes.Select(t => t.Name));
            Assert.Equal(52, vm.TotalRevitTypes);
            Assert.False(vm.LoadSpecificRevitFamilyTypes);

            // Scrolled to the end: the second page is appended; a name already listed is not added again.
            _cms.Reply(Page(2, 52, new[] { "Type 50", "Type 51", "Type 52" }));
            await vm.LoadMoreFamilyTypes();

            Assert.Equal(Route(3, "", 2), Paths().Last());
            Assert.Equal(Names(1, 52), vm.FilteredRevitFamilyTypes.Select(t => t.Name));

            // All listed: the list stops growing at the total the server gave.
            _cms.Reply(Page(3, 52, new[] { "Type 53" }));
            await vm.LoadMoreFamilyTypes();
            Assert.Equal(52, vm.FilteredRevitFamilyTypes.Count);
        }

        [Fact]
        public async Task The_load_commands_list_one_page_in_specific_mode_or_every_page_of_the_chosen_version()
        {
            var vm = Selector(2023);
            _cms.Reply(Page(1, 2, new[] { "900x2100", "1200x2100" }));

            vm.LoadSelectedRevitFamilyTypesCommand.Execute(null);
            await Settle(() => vm.LoadSpecificRevitFamilyTypes && vm.FilteredRevitFamilyTypes.Count == 2);

            Assert.Equal(new[] { Route(2, "", 1) }, Paths());
            Assert.Equal(new[] { "900x2100", "1200x2100" }, vm.FilteredRevitFamilyTypes.Select(t => t.Name));

            // All types: page after page until the total is read (this server answers every page alike).
            _cms.Requests.Clear();
            _cms.Reply(Page(1, 4, new[] { "A", "B" }));
            vm.LoadAllRevitFamilyTypesCommand.Execute(null);
            await Settle(() => vm.TotalRevitTypes == 4 && vm.FilteredRevitFamilyTypes.Count == 4);

            Assert.Equal(new[] { Route(2, "", 1), Route(2, "", 2) }, Paths());
            Assert.Equal(new[] { "A", "B", "A", "B" }, vm.FilteredRevitFamilyTypes.Select(t => t.Name));
        }

        [Fact]
        public async Task The_types_are_filtered_by_name_on_the_server()
        {
            var vm = Selector(2023);
            vm.FamilyTypeFilter = "900 x";
            _cms.Reply(Page(1, 1, new[] { "900 x 2100" }));

            await vm.LoadFamilyTypes();

            Assert.Equal(new[] { Route(2, "900%20x", 1) }, Paths());
            Assert.Equal(new[] { "900 x 2100" }, vm.FilteredRevitFamilyTypes.Select(t => t.Name));

            // Scrolling keeps the filter.
            _cms.Reply(Page(2, 1, new string[0]));
            await vm.LoadMoreFamilyTypes();
            Assert.Equal(Route(2, "900%20x", 1), Paths().Last());
        }

        [Fact]
        public async Task Accepting_returns_the_ticked_types_and_needs_one_ticked()
        {
            var vm = Selector(2023);
            _cms.Reply(Page(1, 3, new[] { "A", "B", "C" }));
            await vm.LoadFamilyTypes();

            // Nothing ticked: the dialog stays open.
            await vm.CloseTaskDialog();
            Assert.Null(vm.DialogResult);

            vm.FilteredRevitFamilyTypes[0].IsSelected = true;
            vm.FilteredRevitFamilyTypes[2].IsSelected = true;
            await vm.CloseTaskDialog();

            Assert.True(vm.DialogResult);
            Assert.False(vm.Canceled);
            Assert.Equal(new[] { "A", "C" }, vm.SelectedRevitFamilyTypeNames);
        }
    }
}
