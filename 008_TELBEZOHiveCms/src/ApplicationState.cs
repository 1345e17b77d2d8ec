using TELBEZO.Analytics;
using TELBEZO.Hive.Cms.ViewModels;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Analytics;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.ConfigSection;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    ///  Represents all state associated with the current Custom Tool session.
    ///  
    ///     - This class is NOT a true singleton, but its section of the Unity Container DI
    ///       is defined such that only one instance is ever to existe.
    ///       
    ///     - Most UI elements (along with the ViewModels that support them) include a reference
    ///       to an instance of this object as a direct 'child' of the ViewModel.  In this 
    ///       way, all property dependencies are properly exposed throughout the application.
    ///       
    ///     - A key reason for maintaining state this way is to eliminate the need for 'static'
    ///       properties/objects and to disburse this responsibility across a more natural
    ///       'Root Child' relationship where in fact this object and all of its child elements
    ///       are intended to exist in a single domain and never actually migrate outside 
    ///       that domain within a given CT session.
    ///       
    ///     - To that point, previous approaches that utilized static elements resulted in 
    ///       a high level of interdependance across views, controls and view models and
    ///       crossed many lines of view/model separation.
    /// </summary>
    public class ApplicationState : NotifyPropertyChanged, IApplicationState
    {
        public SignedInUser User { get; } = new SignedInUser();

        public LocalDataProvider LocalDataProvider { get; } = new LocalDataProvider();

        /// <summary>
        /// The work flow that the sign-in gave the user (SetWorkFlowType).
        /// </summary>
        public string WorkFlowType { get; private set; }

        public void SetWorkFlowType(string workFlowType) => WorkFlowType = workFlowType;

        private string _apiVersion;
        private readonly ICacheManager _caches;
        private readonly IHiveCmsClient _client;
        private readonly IDialogPresenter _dialogPresenter;
        private readonly IEventHub _eventHub;
        private readonly IExceptionHandler _exceptionHandler;
        private readonly ILogger _logger;
        private ActiveUser _activeUser;
        private ActiveView _activeView;
        private bool _isBusy;
        private readonly string _name;
        private int _accountType;
        private ISearchBarViewModel _searchBarViewModel;
        private AppSettings _settings;
        private HiveCmsUris _uris;
        private EventHandler _onSignIn;
        private EventHandler _onSignOut;

        /// <summary>
        ///  Property:   ActiveUser 
        /// </summary>
        public ActiveUser ActiveUser
        {
            get => _activeUser;
            private set => NotifyPropertyChanged(ref _activeUser, value);
        }

        /// <summary>
        ///  Property:   Environment
        /// </summary>
        public string Environment { get; set; }

        /// <summary>
        ///  Property:   ActiveView
        /// </summary>
        public ActiveView ActiveView
        {
            get => _activeView;
            set => NotifyPropertyChanged(ref _activeView, value);
        }

        /// <summary>
        ///  Property:   Cache 
        /// </summary>
        public ICacheManager Cache => _caches;

        /// <summary>
        ///  Property:   Client 
        /// </summary>
        public IHiveCmsClient Client => _client;

        /// <summary>
        ///  Property:   DialogPresenter 
        /// </summary>
        public IDialogPresenter DialogPresenter => _dialogPresenter;

        /// <summary>
        ///  Property:   EventHub 
        /// </summary>
        public IEventHub EventHub => _eventHub;

        /// <summary>
        ///  Property:   ExceptionHandler 
        /// </summary>
        public IExceptionHandler ExceptionHandler => _exceptionHandler;

        /// <summary>
        ///  Property:   IsBusy 
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set => NotifyPropertyChanged(ref _isBusy, value);
        }

        /// <summary>
        ///  Property:   Logger
        /// </summary>
        public ILogger Logger => _logger;

        /// <summary>
        ///  Property:   Name 
        /// </summary>
        public string Name => _name;

        /// <summary>
        ///  Property:   SearchBarViewModel 
        /// </summary>
        public ISearchBarViewModel SearchBarViewModel
        {
            get => _searchBarViewModel;
            set => NotifyPropertyChanged(ref _searchBarViewModel, value);
        }

        /// <summary>
        ///  Property:   Settings 
        /// </summary>
        public AppSettings Settings
        {
            get => _settings;
            private set => NotifyPropertyChanged(ref _settings, value);
        }

        /// <summary>
        ///  Property:   Uris 
        /// </summary>
        public HiveCmsUris Uris
        {
            get => _uris;
            private set => NotifyPropertyChanged(ref _uris, value);
        }

        /// <summary>
        ///  Property:   Version
        /// </summary>
        public Version Version { get; }

        /// <summary>
        ///  Property:   AccountType
        /// </summary>
        public int AccountType
        {
            get => _accountType;
            set => NotifyPropertyChanged(ref _accountType, value);
        }

        /// <summary>
        ///  Property:   CurrentUser (the signed-in user)
        /// </summary>
        public ActiveUser CurrentUser => ActiveUser;

        public string ToolRootPath { get; set; }

        public string CloudToolRootPath { get; set; }

        public string CurrentModel { get; set; }

        public System.Collections.Generic.IEnumerable<string> ModelDataCollection { get; set; }

        /// <summary>
        ///  Property:   UserSettings (those of the signed-in user)
        /// </summary>
        public UserSettings UserSettings => ActiveUser?.Settings;

        public SelectedRevitDocumentData SelectedRevitDocumentData { get; } = new SelectedRevitDocumentData();

        public HttpClients HttpClients { get; set; } = new HttpClients();

        public DownloadsProgressWindow DownloadsProgressWindow { get; } = new DownloadsProgressWindow();

        public IRepositoryApi RepositoryApi { get; set; }

        public IMessageService MessageService { get; set; }

        /// <summary>
        ///  Property:   ProcessedDirectoryTargets (temporary folders to remove)
        /// </summary>
        public System.Collections.Generic.List<string> ProcessedDirectoryTargets { get; } = new System.Collections.Generic.List<string>();

        public void LogError(string message, Exception exception = null)
        {
            if (exception != null)
            {
                _logger?.LogException(exception, message);
            }
            else
            {
                _logger?.LogError(message);
            }
        }

        public void AddProcessedDirectoryTarget(string directoryPath)
        {
            if (!string.IsNullOrEmpty(directoryPath) && !ProcessedDirectoryTargets.Contains(directoryPath))
            {
                ProcessedDirectoryTargets.Add(directoryPath);
            }
        }

        /// <summary>
        ///  Event:      OnSignIn
        /// </summary>
        public event EventHandler OnSignIn
        {
            add => _onSignIn += value;
            remove => _onSignIn -= value;
        }

        /// <summary>
        ///  Event:      OnSignOut
        /// </summary>
        public event EventHandler OnSignOut
        {
            add => _onSignOut += value;
            remove => _onSignOut -= value;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public ApplicationState(ILogger logger,
                                ICacheManager caches,
                                IHiveCmsClient hiveCmsClient,
                                IDialogPresenter dialogPresenter,
                                IExceptionHandler exceptionHandler,
                                IEventHub eventHub)
        {
            // Kept if configuration lookup fails before assignment, so the name and version always
            // have a value to fall back on.
            string version = "UNKNOWN";
            string environment = "offline";

            try
            {
                _logger = logger;
                TELBEZO.Analytics.AnalyticsProcessor.Logger = logger;
                _caches = caches;
                _client = hiveCmsClient;
                _eventHub = eventHub;

                _dialogPresenter = dialogPresenter;
                // Quick tips start hidden and the status box faint; these opacities are set once
                // here, before any view model reads the presenter.
                _dialogPresenter.QuickTips.Opacity = 0;
                _dialogPresenter.StatusBox.Opacity = 0.375;

                _exceptionHandler = exceptionHandler;

                RepositoryApi = new RepositoryApi(hiveCmsClient);
                MessageService = new MessageService(dialogPresenter);
                HttpClients.DesignToData.Contents = new ContentDetailsApi(hiveCmsClient);
                ToolRootPath = AppDomain.CurrentDomain.BaseDirectory;
                CloudToolRootPath = Properties.Settings.Default.HIVE_CMS_SERVER_ADDRESS;

                // Version and environment come from shared configuration, not from the server, so
                // the title reflects the installed build rather than the connected service.
                version = TELBEZO.Hive.Cms.Shared.Config.HiveCms.Version;
                environment = TELBEZO.Hive.Cms.Shared.Config.HiveCms.Environment;
                _apiVersion = version;

                // The configured version must parse as a dotted number such as "1.2.3"; otherwise
                // this throws and the whole constructor fails through the catch below.
                Version = new Version(version);
                Environment = environment;

                // Built once from the values read above, for example "HIVE CMS v1.2.3 (offline)";
                // later changes to Environment do not update it.
                _name = $"HIVE CMS v{version} ({Environment})";
            }
            catch (Exception ex)
            {
                // Goes through the property, which is only non-null if the handler was assigned
                // before the failure; an earlier failure will throw from this line instead.
                ExceptionHandler.Handle(ex);
                // Rethrowing means the container gets no instance; the caller must handle a failed
                // resolve.
                throw ex ;
            }
        }

        /// <summary>
        ///  Method:     EndSession
        /// </summary>
        public async Task EndSessionAsync()
        {
            // Does nothing when no user is signed in, so calling it twice raises OnSignOut only
            // once.
            if (null != ActiveUser)
            {
                // Raised before the user and view are cleared, so handlers can still read who is
                // signing out and what was selected.
                _onSignOut?.Invoke(this, EventArgs.Empty);

                // Clearing the user raises a property change that bound views use to leave
                // signed-in state.
                ActiveUser = null;
                ActiveView = ActiveView.Home;
            }
        }

        /// <summary>
        ///  Method:     StartSession
        /// </summary>
        public void StartSession(AppSettings settings,
                                 ActiveUser activeUser,
                                 HiveCmsUris uris)
        {
            // Settings and addresses are set before the user so anything reacting to the
            // ActiveUser change already sees them.
            Settings = settings;
            ActiveUser = activeUser;
            Uris = uris;

            // Raised last, after all three values are in place; handlers can rely on them being
            // set. Nothing checks for an existing session, so calling again replaces it and raises
            // OnSignIn again.
            _onSignIn?.Invoke(this, EventArgs.Empty);
        }

        private bool _refreshContent;

        /// <summary>
        ///  Property:   RefreshContent (a content changed on the server; the shown contents are to be read again)
        /// </summary>
        public bool RefreshContent
        {
            get => _refreshContent;
            set => NotifyPropertyChanged(ref _refreshContent, value);
        }

    
        public FileReader.RevitSheetsFileReader RevitSheetsFileReader { get; } = new FileReader.RevitSheetsFileReader();
    }
}
