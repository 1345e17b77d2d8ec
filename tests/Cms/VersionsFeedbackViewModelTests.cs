using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;

namespace Program.Tests.Cms
{
    /// <summary>
    /// Overwrite a block in AutoCAD's active drawing with a chosen version of a content, through
    /// ContentVersionSelectorViewModel as the program builds it: the content file provider fetching the version's file
    /// from a CMS server (a TestServer) and the AutoCAD proxy addressing the add-in's web API (another TestServer). The
    /// view model's select command cannot run under Mono (its SelectContentFile names WPF's MessageBox), so the tests
    /// run the overwrite it hands on to. Sending feedback is tested at its client (ClientsTests): FeedbackViewModel
    /// holds a WPF BitmapImage (its Screenshot), so Mono cannot load the type, and the feedback builder's Build names
    /// WPF's JpegBitmapEncoder.
    /// </summary>
    public class VersionsFeedbackViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly TestServer _addIn = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly List<string> _shown = new List<string>();
        private readonly IApplicationState _app;

        public VersionsFeedbackViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _cms.Requests.Clear();
            var client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, new OrganizationClient(_http, auth), null, null,
                null, null, null, new RevitFamilyClient(_http, auth), null, null, null, null, null, null);
            var state = new Dictionary<string, object>
            {
                { "get_RepositoryApi", new RepositoryApi(client) },
                { "get_MessageService", Fake<IMessageService>.Create(c => { _shown.Add(c.Args[0] + ": " + c.Args[1]); return null; }) },
            };
            _app = Fake<IApplicationState>.Create(c => state.TryGetValue(c.MethodName, out var value) ? value : null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
            _addIn.Dispose();
        }

        /// <summary>
        /// The selector of the given type ("Blocks", "Layouts") over a content with versions 1 and 2, version 2 chosen.
        /// </summary>
        private ContentVersionSelectorViewModel Selector(string type, out ContentFile chosen)
        {
            var content = new Content { Id = Guid.NewGuid(), Name = "Door", DocumentType = DocumentType.AcadD, ContentType = ContentType.Block };
            content.ContentFiles.Add(new ContentFile { FileId = Guid.NewGuid(), FileName = "Door-" + Guid.NewGuid().ToString("N") + ".dwg", Version = 1 });
            content.ContentFiles.Add(chosen = new ContentFile { FileId = Guid.NewGuid(), FileName = "Door-" + Guid.NewGuid().ToString("N") + ".dwg", Version = 2 });
            var root = _addIn.BaseUri.Substring(0, _addIn.BaseUri.Length - "api".Length);
            var acad = new AcadDesignApplication(DesignApplicationType.AutoCAD, 2020, System.Diagnostics.Process.GetCurrentProcess().Id, root,
                Fake<ILogger>.Create(c => null));
            return new ContentVersionSelectorViewModel(acad, new ContentFileProvider(_app), content, type) { SelectedContentFile = chosen };
        }

        [Fact]
        public async Task Overwriting_a_block_fetches_the_chosen_version_and_has_the_add_in_reload_the_block_from_it()
        {
            var selector = Selector("Blocks", out var chosen);
            _cms.Reply("version 2 bytes", 200, "application/octet-stream");
            _addIn.Reply("{\"FilePath\":\"C:\\\\Site.dwg\",\"DocumentName\":\"Site\"}");

            var result = await selector.OverwriteExistingFileAsync();

            Assert.Equal("GET /cms/api/v3/content/file/" + chosen.FileId, _cms.Last.Method + " " + _cms.Last.PathAndQuery);
            var local = Path.Combine(Path.GetTempPath(), chosen.FileName);
            Assert.Equal("version 2 bytes", File.ReadAllText(local));
            Assert.Equal("POST /api/acad/documents/blocks/load", _addIn.Requests.Single().Method + " " + _addIn.Last.PathAndQuery);
            var request = JObject.Parse(_addIn.Last.Body);
            Assert.Equal(local, (string)request["BlockFilePath"]);
            Assert.Equal(Path.GetFileNameWithoutExtension(chosen.FileName), (string)request["BlockName"]);
            Assert.True((bool)request["ReloadBlock"]);
            Assert.False((bool)request["StartPlacement"]);
            Assert.Equal(@"C:\Site.dwg", result.FilePath);
            File.Delete(local);
        }

        [Fact]
        public async Task A_layout_or_an_unknown_type_is_refused_before_anything_is_fetched_or_sent()
        {
            // The add-in has no route that overwrites a layout; other types were never mapped.
            await Assert.ThrowsAsync<NotSupportedException>(() => Selector("Layouts", out _).OverwriteExistingFileAsync());
            await Assert.ThrowsAsync<ApplicationException>(() => Selector("Palettes", out _).OverwriteExistingFileAsync());

            Assert.Empty(_cms.Requests);
            Assert.Empty(_addIn.Requests);
        }

        [Fact]
        public async Task With_no_active_drawing_the_add_ins_refusal_reaches_the_caller()
        {
            var selector = Selector("Blocks", out var chosen);
            _cms.Reply("version 2 bytes", 200, "application/octet-stream");
            _addIn.Reply("\"No active drawing\"", 400);

            var refusal = await Assert.ThrowsAsync<HttpRequestException>(() => selector.OverwriteExistingFileAsync());

            Assert.Contains("400", refusal.Message);
            Assert.Contains("No active drawing", refusal.Message);
            File.Delete(Path.Combine(Path.GetTempPath(), chosen.FileName));
        }

        [Fact]
        public async Task A_version_whose_file_cannot_be_fetched_is_not_sent_and_the_user_is_told()
        {
            var selector = Selector("Blocks", out var chosen);
            _cms.Reply("{\"Message\":\"gone\"}", 500);

            var result = await selector.OverwriteExistingFileAsync();

            Assert.Null(result);
            Assert.Empty(_addIn.Requests);
            Assert.Contains(_shown, m => m.StartsWith("File Path Error: ") && m.Contains(chosen.FileId.ToString()));
        }
    }
}
