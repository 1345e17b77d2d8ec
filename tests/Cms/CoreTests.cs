/*
 * Checks that the content file provider fetches a plain file's bytes from the repository by its
 * file id and writes them to the temp folder under the file's bare name. The test supplies two
 * hand-written pieces: a repository that serves bytes from a dictionary, and an application state
 * that exposes only what the provider reads, with everything else null or empty. Messages and
 * logged errors both go into one list, so an empty list means the provider reported nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared;
using Xunit;

namespace Program.Tests.Cms
{
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance; Dispose removes it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CmsCoreTests_" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // A failed cleanup is ignored, so a file still locked in the folder does not fail the
            // test.
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// A repository whose files are the bytes it was given, by file id.
        /// </summary>
        private class FilesRepository : IRepositoryApi
        {
            /// <summary>
            /// Maps a file id to the bytes served for it; each test fills it before calling the
            /// provider.
            /// </summary>
            public readonly Dictionary<Guid, byte[]> Files = new Dictionary<Guid, byte[]>();

            /// <summary>
            /// The request's Data is used as the file id. An unknown id gives a null result rather
            /// than an exception.
            /// </summary>
            public Task<byte[]> GetContentByShaAsync(GetContentByHashRequest request)
                => Task.FromResult(Files.TryGetValue(request.Data, out var bytes) ? bytes : null);

            /// <summary>
            /// Always answers null, because the plain-file path tested here never downloads a
            /// family.
            /// </summary>
            public Task<DownloadRevitFamilyResponse> DownloadRevitFamilyAsync(DownloadRevitFamilyRequest request)
                => Task.FromResult<DownloadRevitFamilyResponse>(null);
        }

        /// <summary>
        /// The application state that the content file provider reads: the repository, the message
        /// service, the log and the downloads window. ApplicationState itself needs a dialog presenter,
        /// and every IDialogPresenter names WPF's Window (SelectFiles), which Mono can't load.
        /// </summary>
        private class RepositoryState : IApplicationState
        {
            /// <summary>
            /// Collects shown messages as "title: message" and logged errors as their message
            /// alone, so one check covers both.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            public RepositoryState(IRepositoryApi repositoryApi)
            {
                RepositoryApi = repositoryApi;
                MessageService = new MessageRecorder(Messages);
            }

            private class MessageRecorder : IMessageService
            {
                private readonly List<string> _messages;
                public MessageRecorder(List<string> messages) { _messages = messages; }
                public void Show(string title, string message) => _messages.Add(title + ": " + message);
            }

            public IRepositoryApi RepositoryApi { get; }
            public IMessageService MessageService { get; }
            /// <summary>
            /// A real DownloadsProgressWindow is created, because the provider reads this member.
            /// </summary>
            public DownloadsProgressWindow DownloadsProgressWindow { get; } = new DownloadsProgressWindow();
            public void LogError(string message, Exception exception = null) => Messages.Add(message);
            public void AddProcessedDirectoryTarget(string directoryPath) { }
            public bool RefreshContent { get; set; }
            public TELBEZO.Hive.Cms.FileReader.RevitSheetsFileReader RevitSheetsFileReader => null;

            /// <summary>
            /// The event accessors do nothing, so subscribing or unsubscribing is accepted and
            /// ignored.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event EventHandler OnSignIn { add { } remove { } }
            public event EventHandler OnSignOut { add { } remove { } }
            public TELBEZO.Hive.Cms.Models.ActiveUser ActiveUser => null;
            public TELBEZO.Hive.Cms.Models.ActiveView ActiveView { get; set; }
            public IDialogPresenter DialogPresenter => null;
            public IEventHub EventHub => null;
            public IExceptionHandler ExceptionHandler => null;
            public bool IsBusy { get; set; }
            public ILogger Logger => null;
            public string Name => "HIVE CMS";
            public AppSettings Settings => null;
            public HiveCmsUris Uris => null;
            public TELBEZO.Hive.Cms.Models.SignedInUser User => null;
            public TELBEZO.Hive.Cms.Models.LocalDataProvider LocalDataProvider => null;
            public void SetWorkFlowType(string workFlowType) { }
            public TELBEZO.Hive.Cms.ViewModels.ISearchBarViewModel SearchBarViewModel { get; set; }
            public TELBEZO.Hive.Cms.Clients.IHiveCmsClient Client => null;
            public TELBEZO.Hive.Cms.Cache.ICacheManager Cache => null;
            public Version Version => null;
            public string Environment { get; set; }
            public Task EndSessionAsync() => Task.CompletedTask;
            public void StartSession(AppSettings settings, TELBEZO.Hive.Cms.Models.ActiveUser activeUser, HiveCmsUris uris) { }
            public int AccountType { get; set; }
            public TELBEZO.Hive.Cms.Models.ActiveUser CurrentUser => null;
            public string ToolRootPath => null;
            public string CloudToolRootPath => null;
            public string CurrentModel => null;
            public IEnumerable<string> ModelDataCollection => null;
            public UserSettings UserSettings => null;
            public SelectedRevitDocumentData SelectedRevitDocumentData => null;
            public HttpClients HttpClients => null;
        }

        // A plain content file is fetched by its id and written to %TEMP%.
        [Fact]
        public async Task ContentFileProvider_WritesTheFetchedFileToTemp()
        {
            var repository = new FilesRepository();
            var fileId = Guid.NewGuid();
            // Three known bytes, compared byte for byte after the write.
            repository.Files[fileId] = new byte[] { 7, 8, 9 };
            var state = new RepositoryState(repository);

            var provider = new ContentFileProvider(state);
            var name = "CoreTests_" + Guid.NewGuid().ToString("N") + ".dwg";
            // The folder prefix in FileName and Rfa = false choose the plain-file path of the
            // provider.
            var result = await provider.GetContentFilePathAndSourceAsync(new ContentFile { FileId = fileId, FileName = @"folder\" + name, Rfa = false });

            try
            {
                Assert.Empty(state.Messages);
                // Item2 is false for a plain file.
                Assert.False(result.Item2);
                // The folder part is dropped: only the file name is kept, placed directly in the
                // temp path.
                Assert.Equal(Path.Combine(Path.GetTempPath(), Path.GetFileName(@"folder\" + name)), result.Item1);
                Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(result.Item1));
            }
            finally
            {
                // Removes the written file even when an assertion fails.
                File.Delete(result.Item1);
            }
        }
    }
}
