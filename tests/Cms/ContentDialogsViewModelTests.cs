using System;
using System.Collections.Generic;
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
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Revit.FamilyPreviewGeneratorUI;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The content dialogs of HIVE CMS through their view models, on clients built as
    /// the program builds them (on a HiveCmsHttpClient addressing a CMS server stood in by a TestServer): the
    /// organisation's content-processor settings, delete content (all versions or the chosen ones) and enter a content
    /// name (unique in its folder).
    /// </summary>
    public class ContentDialogsViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly OrganizationClient _organizations;
        private readonly HiveCmsClient _client;
        private readonly Guid _organizationId = Guid.NewGuid();

        public ContentDialogsViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _cms.Requests.Clear();
            _organizations = new OrganizationClient(_http, auth);
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, _organizations, null, null,
                null, null, null, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// The application state with a signed-in user of the organization (none when organizationId is null).
        /// </summary>
        private static IApplicationState App(Guid? organizationId)
        {
            var user = new ActiveUser(Guid.NewGuid(), "user@example.com", "User", true, false,
                organizationId == null ? null : new ActiveOrganization(organizationId.Value, "Org", null, null), null, null);
            return Fake<IApplicationState>.Create(c => c.MethodName == "get_ActiveUser" ? user : null);
        }

        private string Path(int i) => _cms.Requests[i].Method + " " + _cms.Requests[i].PathAndQuery;

        #region Organisation content-processor settings

        private ContentProcessorSettingsViewModel SettingsViewModel(Guid? organizationId, FamilyPreviewGeneratorSettingsViewModel preview = null)
            => new ContentProcessorSettingsViewModel(_organizations) { App = App(organizationId), PreviewGeneratorSettingsViewModel = preview };

        [Fact]
        public async Task Loading_reads_the_organizations_settings_and_hands_the_revit_parameters_to_the_preview_generator()
        {
            var preview = new FamilyPreviewGeneratorSettingsViewModel();
            var vm = SettingsViewModel(_organizationId, preview);
            _cms.Reply("{\"OrganizationId\":\"" + _organizationId + "\",\"RevitParametersToInclude\":\"Width;Height\"}");

            await vm.RefreshViewModelAsync();

            Assert.Equal("GET /cms/api/v3/organization/" + _organizationId + "/contentprocessor/settings", Path(0));
            Assert.Equal(_organizationId, vm.Settings.OrganizationId);
            Assert.Equal("Width;Height", vm.Settings.RevitParametersToInclude);
            Assert.Equal("Width;Height", vm.RevitParametersToInclude);
            Assert.Equal("Width;Height", preview.FamilyPreviewSettings.RevitParametersToInclude);
        }

        [Fact]
        public async Task An_edit_of_the_revit_parameters_goes_into_the_settings_that_are_saved()
        {
            var vm = SettingsViewModel(_organizationId);
            _cms.Reply("{\"OrganizationId\":\"" + _organizationId + "\",\"RevitParametersToInclude\":\"Width;Height\"}");
            await vm.RefreshViewModelAsync();

            vm.RevitParametersToInclude = "Width";
            // The save command's call (the command then shows a WPF message box, which Mono lacks).
            await _organizations.SaveContentProcessorSettingsAsync(_organizationId, vm.Settings);

            Assert.Equal("PUT /cms/api/v3/organization/" + _organizationId + "/contentprocessor/settings", Path(1));
            Assert.Equal("Width", (string)JObject.Parse(_cms.Last.Body)["RevitParametersToInclude"]);
        }

        [Fact]
        public async Task Loading_settings_the_organization_has_not_stored_or_without_an_organization_gives_empty_settings()
        {
            // No stored settings (the server answers null): empty settings stamped with the organization.
            var vm = SettingsViewModel(_organizationId);
            _cms.Reply("null");
            await vm.RefreshViewModelAsync();
            Assert.Equal(_organizationId, vm.Settings.OrganizationId);
            Assert.Null(vm.RevitParametersToInclude);

            // No organization: nothing is asked of the server.
            _cms.Requests.Clear();
            var noOrganization = SettingsViewModel(null);
            await noOrganization.RefreshViewModelAsync();
            Assert.Empty(_cms.Requests);
            Assert.Equal(Guid.Empty, noOrganization.Settings.OrganizationId);
        }

        [Fact]
        public async Task Loading_settings_the_server_refuses_fails()
        {
            var vm = SettingsViewModel(_organizationId);
            _cms.Reply("{\"Message\":\"Authorization has been denied for this request.\"}", 401);

            var error = await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => vm.RefreshViewModelAsync());
            Assert.Contains("401", error.Message);
            Assert.Null(vm.Settings);
        }

        #endregion

        #region Delete content

        /// <summary>
        /// The view model of a content with the given file versions. Its constructor cannot run under Mono (the
        /// item-selector base builds its list view with WPF's CollectionViewSource), so the view model is made as
        /// that constructor leaves it: the item list, the content, the default full delete, and the versions listed
        /// (PopulateItems, which the constructor calls).
        /// </summary>
        private static DeleteContentViewModel DeleteViewModel(params int[] versions)
        {
            var content = new Content { Id = Guid.NewGuid(), Name = "Door", ContentFiles = versions.Select(v => new ContentFile { Version = v, FileName = "Door.rfa" }).ToList() };
            var vm = (DeleteContentViewModel)FormatterServices.GetUninitializedObject(typeof(DeleteContentViewModel));
            typeof(ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>).GetField("Items", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(vm, new ObservableRangeCollection<CheckableDataItem<IntIdName>>());
            typeof(DeleteContentViewModel).GetField("<Content>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, content);
            vm.DeleteAllVersions = true;
            Invoke(vm, "PopulateItems");
            return vm;
        }

        private static void Invoke(DeleteContentViewModel vm, string method)
            => typeof(DeleteContentViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

        private static List<CheckableDataItem<IntIdName>> Items(DeleteContentViewModel vm)
            => ((IEnumerable<CheckableDataItem<IntIdName>>)typeof(ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>)
                .GetField("Items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vm)).ToList();

        /// <summary>
        /// Checks the versions named, as the dialog's check boxes do, then runs the selection command's step.
        /// </summary>
        private static void Choose(DeleteContentViewModel vm, params int[] versions)
        {
            foreach (var item in Items(vm))
                item.IsChecked = versions.Contains(item.Data.Id);
            Invoke(vm, "UpdateSelection");
        }

        [Fact]
        public void Deleting_chosen_versions_removes_them_from_the_content_and_accepts_the_dialog()
        {
            var vm = DeleteViewModel(1, 2, 3, 4);
            Assert.Equal(new[] { "4", "3", "2", "1" }, Items(vm).Select(i => i.Text));

            Choose(vm, 1, 3);
            Assert.False(vm.DeleteAllVersions);
            Assert.True(vm.AreVersionsSelected);

            Invoke(vm, "Delete");

            Assert.Equal(new[] { 2, 4 }, vm.Content.ContentFiles.Select(f => f.Version).OrderBy(v => v));
            Assert.True(vm.DialogResult);
            Assert.False(vm.Canceled);
        }

        [Fact]
        public void Choosing_every_version_or_none_makes_a_full_delete_that_leaves_the_content_to_the_caller()
        {
            var vm = DeleteViewModel(1, 2, 3);
            Choose(vm, 1, 2, 3);
            Assert.True(vm.DeleteAllVersions);
            Assert.False(vm.AreVersionsSelected);

            Invoke(vm, "Delete");
            Assert.Equal(3, vm.Content.ContentFiles.Count);
            Assert.True(vm.DialogResult);

            // A single version chosen is a partial delete, but not "versions selected".
            var one = DeleteViewModel(1, 2, 3);
            Choose(one, 2);
            Assert.False(one.DeleteAllVersions);
            Assert.False(one.AreVersionsSelected);
            Invoke(one, "Delete");
            Assert.Equal(new[] { 1, 3 }, one.Content.ContentFiles.Select(f => f.Version));
        }

        #endregion

        #region Enter a content name

        private EnterContentNameViewModel NameViewModel(string folder, string name)
            => new EnterContentNameViewModel(_client, App(_organizationId)) { Title = folder, ContentName = name };

        /// <summary>
        /// Runs the dialog's OK command and waits for the check (an async void step) to end.
        /// </summary>
        private static async Task CheckName(EnterContentNameViewModel vm)
        {
            vm.CheckNameCommand.Execute(null);
            for (var i = 0; i < 500 && !vm.Result && string.IsNullOrEmpty(vm.ErrorMessage); i++)
                await Task.Delay(10);
        }

        [Fact]
        public async Task A_name_free_in_its_folder_is_accepted_after_the_server_checks_it()
        {
            var vm = NameViewModel("Doors/Interior", "Door A");
            _cms.Reply("false");

            await CheckName(vm);

            Assert.True(vm.Result);
            Assert.Equal(string.Empty, vm.ErrorMessage);
            Assert.Equal("POST /cms/api/v3/content/nameExists", Path(0));
            var body = JObject.Parse(_cms.Requests[0].Body);
            Assert.Equal(_organizationId, (Guid)body["organizationId"]);
            Assert.Equal("Doors/Interior", (string)body["filePath"]);
            Assert.Equal("Door%20A", (string)body["Name"]);
        }

        [Fact]
        public async Task A_name_taken_or_missing_or_a_failed_check_is_refused_with_its_message()
        {
            // Taken: the existing item is named.
            var taken = NameViewModel("Doors", "Door A");
            _cms.Reply("true");
            await CheckName(taken);
            Assert.False(taken.Result);
            Assert.Equal("CONTENT NAME already exists", taken.ErrorMessage);
            Assert.Equal("Doors", taken.ExistingItemPath);
            Assert.Equal("Door A", taken.ExistingItemName);

            // Missing: refused before the server is asked.
            _cms.Requests.Clear();
            foreach (var name in new[] { null, "" })
            {
                var missing = NameViewModel("Doors", name);
                await CheckName(missing);
                Assert.False(missing.Result);
                Assert.Equal("CONTENT NAME required!", missing.ErrorMessage);
            }
            Assert.Empty(_cms.Requests);

            // The check fails on the server: refused with the dialog's fixed message.
            var failed = NameViewModel("Doors", "Door/B");
            _cms.Reply("{\"Message\":\"bad name\"}", 400);
            await CheckName(failed);
            Assert.False(failed.Result);
            Assert.Equal("CONTENT NAME can only contain alpha-numeric characters", failed.ErrorMessage);
        }

        #endregion
    }
}
