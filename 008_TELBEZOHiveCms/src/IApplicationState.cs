using System;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Shared session state; raises PropertyChanged so WPF bindings can follow changes such as
    /// IsBusy and ActiveView.
    /// </summary>
    public interface IApplicationState : System.ComponentModel.INotifyPropertyChanged
    {
        ActiveUser ActiveUser { get; }

        ActiveView ActiveView { get; set; }

        IDialogPresenter DialogPresenter { get; }

        IEventHub EventHub { get; }

        IExceptionHandler ExceptionHandler { get; }

        bool IsBusy { get; set; }

        ILogger Logger { get; }

        string Name { get; }

        Shared.Models.AppSettings Settings { get; }

        Shared.Models.HiveCmsUris Uris { get; }

        /// <summary>
        /// The profile of the user the start signed in (Bootloader), with the access token of the sign-in.
        /// </summary>
        SignedInUser User { get; }

        /// <summary>
        /// Keeps the last sign-in on this machine.
        /// </summary>
        LocalDataProvider LocalDataProvider { get; }

        /// <summary>
        /// The work flow that the sign-in gave the user.
        /// </summary>
        void SetWorkFlowType(string workFlowType);

        ISearchBarViewModel SearchBarViewModel { get; set; }

        IHiveCmsClient Client { get; }

        ICacheManager Cache { get; }

        Version Version { get; }

        string Environment { get; set; }

        /// <summary>
        /// Raised when a session starts or ends, so listeners can reset user-bound state.
        /// </summary>
        event System.EventHandler OnSignIn;
        event System.EventHandler OnSignOut;

        /// <summary>
        /// Asynchronous, because ending a session may involve server calls.
        /// </summary>
        Task EndSessionAsync();

        /// <summary>
        /// Settings, user and URIs arrive together, so Settings, ActiveUser and Uris belong to the
        /// same session.
        /// </summary>
        void StartSession(Shared.Models.AppSettings settings, ActiveUser activeUser, Shared.Models.HiveCmsUris uris);

        int AccountType { get; set; }

        /// <summary>
        /// The signed-in user, as the updater and the clients take it.
        /// </summary>
        ActiveUser CurrentUser { get; }

        /// <summary>
        /// Local and cloud folders of the program's tools, where the version files are read.
        /// </summary>
        string ToolRootPath { get; }

        string CloudToolRootPath { get; }

        /// <summary>
        /// The Revit dashboard's current model and all its models.
        /// </summary>
        string CurrentModel { get; }

        System.Collections.Generic.IEnumerable<string> ModelDataCollection { get; }

        Shared.Models.UserSettings UserSettings { get; }

        SelectedRevitDocumentData SelectedRevitDocumentData { get; }

        HttpClients HttpClients { get; }

        DownloadsProgressWindow DownloadsProgressWindow { get; }

        IRepositoryApi RepositoryApi { get; }

        IMessageService MessageService { get; }

        void LogError(string message, Exception exception = null);

        /// <summary>
        /// Remembers a temporary folder to remove once its content has been processed.
        /// </summary>
        void AddProcessedDirectoryTarget(string directoryPath);

        /// <summary>
        /// Set when a content changed on the server (e.g. a review posted), so that the shown contents are read again.
        /// </summary>
        bool RefreshContent { get; set; }

        /// <summary>
        /// The names of the views that the viewports of the sheets read so far show (the sheet-views selector lists them).
        /// </summary>
        FileReader.RevitSheetsFileReader RevitSheetsFileReader { get; }
    }
}
