using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Revit.Configuration.ParameterMapping;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The welcome screen of HIVE CMS through its view model, on the program's
    /// library client and library cache over CMS servers stood in by TestServers (one answers the library client,
    /// one the cache's reload): creating the first library and moving on to add content. The cache folder is a
    /// temporary one (XDG_CONFIG_HOME), so these run in the About tests' collection, which sets it too. And the
    /// add-content view's bulk grid and upload, through the view model to the program's content uploader (a recording
    /// stand-in: ContentUploader.UploadAsync itself cannot run under Mono, see UploadOpenTests).
    /// </summary>
    [Collection(nameof(AboutViewModelTests))]
    public class WelcomeAddContentViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly TestServer _cacheCms = new TestServer();
        private readonly List<HiveCmsHttpClient> _http = new List<HiveCmsHttpClient>();
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "CmsWelcome_" + Guid.NewGuid().ToString("N"));
        private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly List<string> _shown = new List<string>();
        private readonly List<string> _logged = new List<string>();
        private readonly List<object> _views = new List<object>();

        public WelcomeAddContentViewModelTests()
        {
            Directory.CreateDirectory(_temp);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_temp, "config"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            _http.ForEach(h => h.Dispose());
            _cms.Dispose();
            _cacheCms.Dispose();
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        private LibraryClient Libraries(TestServer server)
        {
            var root = server.BaseUri.Substring(0, server.BaseUri.Length - "api".Length);
            var http = new HiveCmsHttpClient(root + "cms");
            _http.Add(http);
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            server.Requests.Clear();
            return new LibraryClient(http, auth);
        }

        /// <summary>
        /// The welcome view model as the container fills it: the program's library client, the library cache on
        /// its own server, an exception handler and an application state that record what they are told.
        /// </summary>
        private WelcomeViewModel Welcome(out LibraryCache cache)
        {
            var handler = Fake<IExceptionHandler>.Create(c =>
            {
                if (c.MethodName == "Handle") _shown.Add((string)c.InArgs[0]);
                if (c.MethodName == "Log") _logged.Add(((Exception)c.InArgs[0]).Message + " / " + c.InArgs[1]);
                return null;
            });
            var libraries = Libraries(_cms);
            var libraryCache = cache = new LibraryCache(Libraries(_cacheCms), handler);
            return new WelcomeViewModel(null)
            {
                Client = Fake<IHiveCmsClient>.Create(c => c.MethodName == "get_Libraries" ? libraries : null),
                Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Libraries" ? libraryCache : null),
                ExceptionHandler = handler,
                App = Fake<IApplicationState>.Create(c =>
                {
                    if (c.MethodName == "set_ActiveView") _views.Add(c.InArgs[0]);
                    return null;
                }),
            };
        }

        private static string CacheFolder() => TELBEZO.Hive.Cms.Core.Configuration.CacheFolderPath;

        // ---- Welcome / first library ----

        [Fact]
        public async Task Create_library_empties_the_cache_creates_the_library_on_the_server_and_add_content_moves_on()
        {
            var id = Guid.NewGuid();
            Directory.CreateDirectory(Path.Combine(CacheFolder(), "Contents"));
            File.WriteAllBytes(Path.Combine(CacheFolder(), "Contents", "Door.rfa"), new byte[100]);
            File.WriteAllText(Path.Combine(CacheFolder(), "RevitParameterMapping.json"), "{\"Doors\":{\"Families\":[{\"Parameters\":[{\"Name\":\"Width\",\"IsImported\":true}]}]}}");
            _cms.Reply("{\"Id\":\"" + id + "\",\"Name\":\"Library 1\"}");
            _cacheCms.Reply("[{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Public\"},{\"Id\":\"" + id + "\",\"Name\":\"Library 1\"}]");
            var welcome = Welcome(out var cache);

            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);

            // The cache is emptied first, the mapping file with it, so no parameter is mapped.
            Assert.Empty(Directory.EnumerateFileSystemEntries(CacheFolder()));
            Assert.Empty(ParameterMappingCollection.Instance);
            // The library is created on the server, and the user's libraries are read again with it.
            Assert.Equal("POST /cms/api/Library/", _cms.Last.Method + " " + _cms.Last.PathAndQuery);
            Assert.Equal("{\"Name\":null}", _cms.Last.Body);
            Assert.Equal("GET /cms/api/Library/my", _cacheCms.Last.Method + " " + _cacheCms.Last.PathAndQuery);
            Assert.Equal(new[] { "Public", "Library 1" }, cache.Select(l => l.Name));
            Assert.True(welcome.IsLibraryCreated);
            Assert.Empty(_shown);

            // With a library to add into, add content moves the program to its add-contents view.
            welcome.AddContentCommand.Execute(null);
            Assert.Equal(new object[] { ActiveView.AddContents }, _views);
        }

        /// <summary>
        /// The server refusing the library: the user is told its error and it is logged, the libraries are not read
        /// again and add content, with no library, stays. A library created but not among the user's libraries
        /// is not taken as created.
        /// </summary>
        [Fact]
        public async Task Create_library_refused_or_not_among_the_users_libraries()
        {
            _cms.Reply("{\"Message\":\"No licence\"}", 403);
            var welcome = Welcome(out var cache);

            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);

            Assert.Single(_cms.Requests);
            Assert.Empty(_cacheCms.Requests);
            Assert.Single(_shown);
            Assert.Contains("403", _shown[0]);
            Assert.Equal(new[] { _shown[0] + " / creating the first library" }, _logged);
            welcome.AddContentCommand.Execute(null);
            Assert.Empty(_views);
            Assert.False(welcome.IsLibraryCreated);

            _cms.Reply("{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Library 1\"}");
            _cacheCms.Reply("[]");
            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);
            Assert.Equal("GET /cms/api/Library/my", _cacheCms.Last.Method + " " + _cacheCms.Last.PathAndQuery);
            Assert.False(welcome.IsLibraryCreated);
            Assert.Single(_shown);
        }

        // ---- Add / upload content ----

        private sealed class Upload
        {
            public IdName Organization;
            public string[] Libraries, Tags, Files;
            public string Note;
            public object Logger, DesignApplication;
            public bool UpdateExisting;
        }

        private readonly List<Upload> _uploads = new List<Upload>();
        private readonly TELBEZO.Util.LoggingTools.EventLoggingDSFunctions _logWriter = new TELBEZO.Util.LoggingTools.EventLoggingDSFunctions();

        private static MyLibrary Library(string name, LibraryRole role, IdName organization)
            => new MyLibrary { Id = Guid.NewGuid(), Name = name, Role = role, Organization = organization };

        /// <summary>
        /// The add-content view model as the container fills it: an uploader that records each upload and answers one
        /// message a file (or throws when told), no design application running, the tag and library pickers with
        /// their checked items, the library cache read from the server.
        /// </summary>
        private AddContentViewModel AddContent(string cacheReply, MyTag[] checkedTags, MyLibrary[] checkedLibraries, Exception uploadFails = null)
        {
            var uploader = Fake<IContentUploader>.Create(c =>
            {
                if (uploadFails != null) return Task.FromException<IReadOnlyCollection<string>>(uploadFails);
                var files = ((IEnumerable<FileItem>)c.InArgs[3]).ToList();
                _uploads.Add(new Upload
                {
                    Organization = (IdName)c.InArgs[0],
                    Libraries = ((IEnumerable<MyLibrary>)c.InArgs[1]).Select(l => l.Name).ToArray(),
                    Tags = ((IEnumerable<MyTag>)c.InArgs[2]).Select(t => t.Name).ToArray(),
                    Files = files.Select(f => f.Name + ":" + f.Type).ToArray(),
                    Note = (string)c.InArgs[4],
                    Logger = c.InArgs[5],
                    DesignApplication = c.InArgs[7],
                    UpdateExisting = (bool)c.InArgs[8],
                });
                return Task.FromResult<IReadOnlyCollection<string>>(files.Select(f => "The upload of '" + f.Path + "' was successful.").ToList());
            });
            var handler = Fake<IExceptionHandler>.Create(c =>
            {
                if (c.MethodName == "Handle") _shown.Add(c.InArgs[0] is Exception e ? e.Message + " / " + c.InArgs[1] : (string)c.InArgs[0]);
                return null;
            });
            var libraryCache = new LibraryCache(Libraries(_cacheCms), handler);
            _cacheCms.Reply(cacheReply);
            libraryCache.RefreshAsync().GetAwaiter().GetResult();
            return new AddContentViewModel(uploader,
                Fake<IDesignApplicationManager>.Create(c => c.MethodName == "get_AnyDesignApplicationAvailable" ? (object)false : null),
                Fake<ITagSelectorViewModel>.Create(c => c.MethodName == "get_CheckedDataItems" ? checkedTags : null),
                Fake<ILibrarySelectorViewModel>.Create(c => c.MethodName == "get_CheckedDataItems" ? checkedLibraries : null),
                null)
            {
                Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Libraries" ? libraryCache : null),
                Logger = Fake<ILogger>.Create(c => c.MethodName == "get_LogWriter" ? _logWriter : null),
                ExceptionHandler = handler,
            };
        }

        private string TempFile(string name)
        {
            var file = Path.Combine(_temp, name);
            File.WriteAllBytes(file, new byte[2048]);
            return file;
        }

        private static string Json(MyLibrary l)
            => "{\"Id\":\"" + l.Id + "\",\"Name\":\"" + l.Name + "\",\"Role\":\"" + l.Role + "\",\"Organization\":{\"Id\":\"" + l.Organization.Id + "\",\"Name\":\"" + l.Organization.Name + "\"}}";

        [Fact]
        public async Task Upload_sends_the_checked_rows_by_library_with_the_organization_tags_and_note()
        {
            var acme = new IdName { Id = Guid.NewGuid(), Name = "Acme" };
            var other = new IdName { Id = Guid.NewGuid(), Name = "Other" };
            MyLibrary doors = Library("Doors", LibraryRole.Editor, acme), mine = Library("Mine", LibraryRole.Administrator, other),
                viewOnly = Library("Public", LibraryRole.Viewer, acme);
            var vm = AddContent("[" + Json(doors) + "," + Json(mine) + "," + Json(viewOnly) + "]",
                new[] { new MyTag { Id = Guid.NewGuid(), Name = "Steel" } }, new[] { mine });
            await vm.InitializeViewModelAsync();

            // The organizations of the user's libraries, the first chosen; the libraries content can go into.
            Assert.Equal(new[] { "Acme", "Other" }, vm.Companies.Select(c => c.Name));
            Assert.Equal("Acme", vm.SelectedOrganization.Name);
            Assert.Equal(new[] { "Doors", "Mine" }, vm.AddToLibrariesList.Select(l => l.Name));
            Assert.False(vm.CanAddContent);

            // Files listed once each (a missing one not at all); the bulk setter gives the checked rows the library.
            string door = TempFile("Door.rfa"), window = TempFile("Window.rfa"), block = TempFile("Bolt.dwg");
            vm.AddFiles(new[] { door, window, door, Path.Combine(_temp, "gone.rfa") }, false);
            vm.AddFiles(new[] { block }, true);
            Assert.Equal(new[] { "Door", "Window", "Bolt" }, vm.FileItems.Select(f => f.Name));
            Assert.Equal(2, vm.FileItems[0].SizeInKb);
            vm.AddContentGridRecords[2].IsChecked = false;
            vm.BulkDataSelectedLibrary = doors;
            vm.SetLibraryCommand.Execute(null);
            Assert.Equal(new[] { "Doors", "Doors", null }, vm.AddContentGridRecords.Select(r => r.SelectedLibrary?.Name));
            vm.AddContentGridRecords[2].IsChecked = true;
            vm.RevisionNote = "first upload";

            await ((AsyncCommand)vm.ProcessFilesCommand).ExecuteAsync(null);

            // One upload a library: the rows set to Doors, then the row with none into the picker's libraries.
            Assert.Equal(2, _uploads.Count);
            Assert.Equal(new[] { "Doors" }, _uploads[0].Libraries);
            Assert.Equal(new[] { "Door:Family", "Window:Family" }, _uploads[0].Files);
            Assert.Equal(new[] { "Mine" }, _uploads[1].Libraries);
            Assert.Equal(new[] { "Bolt:Block" }, _uploads[1].Files);
            Assert.All(_uploads, u =>
            {
                Assert.Same(vm.SelectedOrganization, u.Organization);
                Assert.Equal(new[] { "Steel" }, u.Tags);
                Assert.Equal("first upload", u.Note);
                Assert.Same(_logWriter, u.Logger);
                Assert.Null(u.DesignApplication);
                Assert.False(u.UpdateExisting);
            });
            Assert.Equal(new[] { door, window, block }.Select(f => "The upload of '" + f + "' was successful."), vm.UploadMessages);
            Assert.False(vm.IsBusy);
            Assert.Empty(_shown);
        }

        /// <summary>
        /// Removing rows (the grid's selection, or the checked rows) takes them out of the grid and the files; an
        /// upload with nothing checked or no organization sends nothing; an upload that fails is told to the user.
        /// </summary>
        [Fact]
        public async Task Remove_rows_and_uploads_that_send_nothing_or_fail()
        {
            var acme = new IdName { Id = Guid.NewGuid(), Name = "Acme" };
            var vm = AddContent("[" + Json(Library("Doors", LibraryRole.Editor, acme)) + "]", new MyTag[0], new MyLibrary[0], new InvalidOperationException("server down"));
            vm.AddFiles(new[] { TempFile("A.rfa"), TempFile("B.rfa"), TempFile("C.rfa") }, false);

            vm.RemoveFromListCommand.Execute(new System.Collections.ArrayList { vm.AddContentGridRecords[1] });
            Assert.Equal(new[] { "A", "C" }, vm.FileItems.Select(f => f.Name));
            Assert.Equal(new[] { "A", "C" }, vm.AddContentGridRecords.Select(r => r.Item.Name));
            vm.AddContentGridRecords[0].IsChecked = false;
            vm.RemoveFilesCommand.Execute(null);
            Assert.Equal(new[] { "A" }, vm.FileItems.Select(f => f.Name));

            // No organization chosen yet: nothing is uploaded. Nothing checked: nothing either.
            await ((AsyncCommand)vm.ProcessFilesCommand).ExecuteAsync(null);
            await vm.InitializeViewModelAsync();
            await ((AsyncCommand)vm.ProcessFilesCommand).ExecuteAsync(null);
            Assert.Empty(_shown);

            // Checked and an organization: the uploader's failure is told, and the view is no longer busy.
            vm.AddContentGridRecords[0].IsChecked = true;
            await ((AsyncCommand)vm.ProcessFilesCommand).ExecuteAsync(null);
            Assert.Equal(new[] { "server down / uploading content" }, _shown);
            Assert.Empty(vm.UploadMessages);
            Assert.False(vm.IsBusy);
            Assert.Equal(new[] { "A" }, vm.FileItems.Select(f => f.Name));
        }
    }
}
