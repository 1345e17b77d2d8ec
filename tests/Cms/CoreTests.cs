using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CmsCoreTests_" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// A repository whose files are the bytes it was given, by file id.
        /// </summary>
        private class FilesRepository : IRepositoryApi
        {
            public readonly Dictionary<Guid, byte[]> Files = new Dictionary<Guid, byte[]>();

            public Task<byte[]> GetContentByShaAsync(GetContentByHashRequest request)
                => Task.FromResult(Files.TryGetValue(request.Data, out var bytes) ? bytes : null);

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
            public DownloadsProgressWindow DownloadsProgressWindow { get; } = new DownloadsProgressWindow();
            public void LogError(string message, Exception exception = null) => Messages.Add(message);
            public void AddProcessedDirectoryTarget(string directoryPath) { }
            public bool RefreshContent { get; set; }
            public TELBEZO.Hive.Cms.FileReader.RevitSheetsFileReader RevitSheetsFileReader => null;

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

        [Fact]
        public void RangeCollection_AddRange_RemoveRange_Reset_RaiseOneNotificationEach()
        {
            var collection = new ObservableRangeCollection<int>(new[] { 1, 2 });
            var actions = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (s, e) => actions.Add(e.Action);

            collection.AddRange(new[] { 3, 4, 5 });
            collection.RemoveRange(new[] { 1, 4 });
            ((IObservableRangeCollection<int>)collection).Move(0, 2);
            collection.Reset(new[] { 9 });

            Assert.Equal(new[] { 9 }, collection.ToArray());
            Assert.Equal(new List<NotifyCollectionChangedAction> { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Reset }, actions);
        }

        [Fact]
        public void RelayCommands_CallTheirDelegates()
        {
            string got = null;
            var typed = new RelayCommand<string>(s => got = s, s => s != "no");
            Assert.False(typed.CanExecute("no"));
            typed.Execute("yes");
            Assert.Equal("yes", got);

            var count = 0;
            var plain = new RelayCommand(() => count++);
            plain.Execute(null);
            Assert.Equal(1, count);
        }

        // Job #13/#12: the upload's metadata is read from the file (name, folder, size, dates).
        // The builder takes the drive as the text before the first backslash of the full path;
        // under MONO_IOMAP=all Mono turns every backslash of a path into a slash, so the builder
        // throws for any file there.
        // Job #22: a plain content file is fetched by its id and written to %TEMP%.
        [Fact]
        public async Task ContentFileProvider_WritesTheFetchedFileToTemp()
        {
            var repository = new FilesRepository();
            var fileId = Guid.NewGuid();
            repository.Files[fileId] = new byte[] { 7, 8, 9 };
            var state = new RepositoryState(repository);

            var provider = new ContentFileProvider(state);
            var name = "CoreTests_" + Guid.NewGuid().ToString("N") + ".dwg";
            var result = await provider.GetContentFilePathAndSourceAsync(new ContentFile { FileId = fileId, FileName = @"folder\" + name, Rfa = false });

            try
            {
                Assert.Empty(state.Messages);
                Assert.False(result.Item2);
                Assert.Equal(Path.Combine(Path.GetTempPath(), Path.GetFileName(@"folder\" + name)), result.Item1);
                Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(result.Item1));
            }
            finally
            {
                File.Delete(result.Item1);
            }
        }
    }
}
