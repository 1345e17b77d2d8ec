using TELBEZO.Authentication;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Resources.Exceptions.AccessToken;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Main screen view model: starts the user's session, wires crash and exit handlers and backs
    /// the menu commands for searches, feedback, settings and sign-out.
    /// </summary>
    /// <remarks>
    /// The steps that another product's back end took (ApiClientManager, HiveConfiguration, AppModel/ApplicationModel,
    /// MessageHelper, analytics, LessonClient, VaultSettings, SearchResult_New, the Login window,
    /// TelbezoRunTimeWaitingDialog, DataLoggerManager, registry keys, Revit/AutoCAD category set-up) are each done
    /// through this program's own client or service where one does that work (IHiveCmsClient, IApplicationState,
    /// IAuthenticationTools, the design-application manager and monitors, the saved-search cache, the event hub,
    /// DialogPresenter); the steps no service of this program does are left out, a note in their place. The
    /// search-content and add-content tabs (ISearchContentViewModel, IAddContentViewModel) are view models of their own.
    /// </remarks>
    public class MainViewModel : ViewModelBase, IMainViewModel
    {
        #region Fields

        private readonly IAppUpdater _appUpdater;
        private readonly IAuthenticationTools _authenticationTools;
        private readonly IDesignApplicationManager _designApplicationManager;
        private readonly IDesignApplicationMonitor _designApplicationMonitor;
        private readonly IDesignApplicationWindowFocusTracker _designApplicationWindowFocusTracker;

        private string _appVersion;
        private bool _isPinned;
        private bool _isFree;
        private bool _isSavedSearchMenuOpen;
        private bool _isUserMenuVisible;

        #endregion

        #region Commands

        private readonly ICommand _aboutCommand;
        private readonly ICommand _requestCommand;
        private readonly IAddContentViewModel _addContentViewModel;
        private readonly ICommand _executeSavedSearchCommand;
        private readonly ICommand _focusOnSearchQueryCommand;
        private readonly ICommand _goToHomeCommand;
        private readonly IHomeViewModel _homeViewModel;
        private readonly SavedSearchesViewModel _savedSearchesViewModel;
        private readonly ICollectionView _savedSearchItems;
        private readonly ICommand _saveSearchCommand;
        private readonly ISearchContentViewModel _searchContentViewModel;
        // Favourite content is read by another product's UserClient.GetUserFavoriteDetailsAsync, which this
        // program's clients do not have: the command is not created (left out).
        private readonly ICommand _searchFavoriteContentCommand;
        private readonly ICommand _showOrganizationSettingsCommand;
        private readonly ICommand _sendFeedbackCommand;
        private readonly ICommand _showUserSettingsCommand;
        private readonly ICommand _signOutCommand;
        private ICommand _togglePiningWindowCommand;

        #endregion

        /// <summary>
        /// The main screen over the given services: the updater, the sign-in, the design-application manager and
        /// its two monitors, the home screen and the saved-search list (whose runs it executes).
        /// </summary>
        public MainViewModel(IAppUpdater appUpdater, IAuthenticationTools authenticationTools,
            IDesignApplicationManager designApplicationManager, IDesignApplicationMonitor designApplicationMonitor,
            IDesignApplicationWindowFocusTracker designApplicationWindowFocusTracker,
            IHomeViewModel homeViewModel, SavedSearchesViewModel savedSearchesViewModel, IAddContentViewModel addContentViewModel,
            ISearchContentViewModel searchContentViewModel)
        {
            _searchContentViewModel = searchContentViewModel;
            _addContentViewModel = addContentViewModel;
            _addContentViewModel.ExecuteShowAddContentTab += AddContentViewModel_ExecuteShowAddContentTab;
            _appUpdater = appUpdater;
            _authenticationTools = authenticationTools;
            _designApplicationManager = designApplicationManager;
            _designApplicationMonitor = designApplicationMonitor;
            _designApplicationWindowFocusTracker = designApplicationWindowFocusTracker;
            _homeViewModel = homeViewModel;
            _savedSearchesViewModel = savedSearchesViewModel;
            _savedSearchItems = savedSearchesViewModel?.SavedSearchItems;
            if (savedSearchesViewModel != null)
                savedSearchesViewModel.ExecuteSavedSearch += SavedSearchesViewModel_ExecuteSavedSearch;

            _aboutCommand = new RelayCommand(About);
            _requestCommand = new RelayCommand(RequestMethod);
            _executeSavedSearchCommand = new RelayCommand<SavedSearch>(ExecuteSavedSearch);
            _focusOnSearchQueryCommand = new RelayCommand(() => App?.EventHub?.RaiseFocusOnSearchBar());
            _goToHomeCommand = new RelayCommand(GoToHome);
            _saveSearchCommand = new RelayCommand(SaveSearch, CanSaveSearch);
            _showOrganizationSettingsCommand = new RelayCommand(ShowOrganizationSettings);
            _sendFeedbackCommand = new RelayCommand(SendFeedback);
            _showUserSettingsCommand = new RelayCommand(ShowUserSettings);
            _signOutCommand = new RelayCommand(SignOut);
            _togglePiningWindowCommand = new RelayCommand(() => IsPinned = !IsPinned);
        }

        #region Properties

        public ICommand AboutCommand => _aboutCommand;

        public ICommand RequestCommand => _requestCommand;

        public IAddContentViewModel AddContentViewModel => _addContentViewModel;

        public ICommand ExecuteSavedSearchCommand => _executeSavedSearchCommand;

        public ICommand FocusOnSearchQueryCommand => _focusOnSearchQueryCommand;

        public ICommand GoToHomeCommand => _goToHomeCommand;

        public IHomeViewModel HomeViewModel => _homeViewModel;

        public bool IsFree
        {
            get { return _isFree; }
            set
            {
                Set(ref _isFree, value);
            }
        }

        public bool IsPinned
        {
            get { return _isPinned; }
            set
            {
                Set(ref _isPinned, value);
            }
        }

        public bool IsSavedSearchMenuOpen
        {
            get { return _isSavedSearchMenuOpen; }
            set
            {
                Set(ref _isSavedSearchMenuOpen, value);
            }
        }

        public bool IsUserMenuVisible
        {
            get { return _isUserMenuVisible; }
            set
            {
                Set(ref _isUserMenuVisible, value);
            }
        }

        public SavedSearchesViewModel SavedSearchesViewModel => _savedSearchesViewModel;

        public ICollectionView SavedSearchItems => _savedSearchItems;

        public ICommand SaveSearchCommand => _saveSearchCommand;

        public ISearchContentViewModel SearchContentViewModel => _searchContentViewModel;

        public ICommand SearchFavoriteContentCommand => _searchFavoriteContentCommand;

        public ICommand SendFeedbackCommand => _sendFeedbackCommand;

        public ICommand ShowOrganizationSettingsCommand => _showOrganizationSettingsCommand;

        public ICommand ShowUserSettingsCommand => _showUserSettingsCommand;

        public ICommand SignOutCommand => _signOutCommand;

        public ICommand TogglePiningWindowCommand
        {
            get { return _togglePiningWindowCommand; }
            set { _togglePiningWindowCommand = value; }
        }
        #endregion

        /// <summary>
        /// Order matters: the session must exist and organisation settings must be loaded before
        /// the home and add-content tabs initialise, since they read the app model filled in here.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
            await StartSessionAsync();

            // The design applications are watched while the session lasts (sign-out stops both).
            _designApplicationMonitor.Start();
            _designApplicationWindowFocusTracker.Start();

            // (Cloud folders of another product's ResourceDispatcher: left out.)

            await _homeViewModel.InitializeViewModelAsync();

            await _addContentViewModel.InitializeViewModelAsync();

            // Cleared only after both child tabs finish; if any earlier await throws, the busy
            // state stays on.
            this.IsBusy = false;

            // (The exit hook flushing another product's DataLoggerManager, and the crash dialogs of its
            // TelbezoRunTimeWaitingDialog gated by its HiveConfiguration.EnableErrorAnalytics: left out.)

            // Not awaited: the update check runs on while the main screen renders, so it does not hold up
            // initialisation.
            _ = CheckForUpdateAsync();
        }

        /// <summary>
        /// A cancelled close does nothing at all, including not calling base.Close.
        /// </summary>
        protected override void Close(bool canceled = false)
        {
            if (!canceled)
            {
                // (Another product's end-session analytics event: left out.)
                base.Close(false);
            }
        }

        #region Event Listeners

        private void AddContentViewModel_ExecuteShowAddContentTab(object sender, bool e)
        {

        }


        #endregion

        #region Commands Methods

        private void About()
        {
            DialogPresenter.ShowDialog(WithServices(new AboutViewModel(_appUpdater)), Window);
        }

        /// <summary>
        /// The request screen of this program is a view of the application state (ActiveView.CreateRequest).
        /// </summary>
        private void RequestMethod()
        {
            App.ActiveView = ActiveView.CreateRequest;
        }

        private bool CanSaveSearch() => true;

        /// <summary>
        /// Runs after start-up; when the update source offers a newer version, it is downloaded and installed
        /// and the app shuts down at once.
        /// </summary>
        private async Task CheckForUpdateAsync()
        {
            Logger?.LogInformation("Checking for new HIVE CMS version.");

            if (!await _appUpdater.IsUpdateAvailableAsync())
                return;

            await _appUpdater.UpdateAsync();

            // close app if update available
            ForceClose();
        }

        /// <summary>
        /// Runs the saved search on the search screen: this program hands a saved search to the search screen
        /// through the event hub (as the home screen's saved-search tiles do), instead of another product's
        /// SearchClient/LessonClient results.
        /// </summary>
        private void ExecuteSavedSearch(SavedSearch savedSearch)
        {
            if (savedSearch == null)
                return;

            // Swith to search tab
            App.ActiveView = ActiveView.SearchContent;
            App.EventHub.RaiseHomeSubTileSelectionChangeEvent(this, new HomeSubTile(savedSearch.Name, HomeTileType.SavedSearches, savedSearch));
        }

        private void GoToHome()
        {
            App.ActiveView = ActiveView.Home;
            HomeViewModel.ActiveScreen = HomeScreen.Home;
        }

        private void PopulateUserSettings()
        {
        }

        private void SavedSearchesViewModel_ExecuteSavedSearch(object sender, SavedSearch savedSearch) => ExecuteSavedSearch(savedSearch);

        /// <summary>
        /// Name embeds the current query text, e.g. text wall gives Search: "wall". The search is saved on
        /// the server (private) through the saved-search cache and added to the saved-search list; this
        /// program's saved searches carry no filters (UpsertSavedSearchRequest), so none are packed.
        /// async void event target: a failed save goes to the exception handler.
        /// </summary>
        private async void SaveSearch()
        {
            // Generate our name
            var searchName = $"Search: \"{App?.SearchBarViewModel?.Query}\"";

            var request = new UpsertSavedSearchRequest { Name = searchName, Scope = SavedSearchScope.Private, GroupIds = new List<Guid>() };

            try
            {
                var savedSearch = await Cache.SavedSearches.AddSavedSearchAsync(request);

                // update users views
                SavedSearchesViewModel?.AddSavedSearch(savedSearch);
            }
            catch (Exception ex)
            {
                ExceptionHandler?.Handle(ex, "saving the search");
            }
        }

        /// <summary>
        /// Opens the feedback dialog, whose send command submits the feedback (Client.Feedbacks); another
        /// product's ISupportClient.SendKnowledgeBaseToSupportAsync file-and-explorer route does not exist here.
        /// </summary>
        private void SendFeedback()
        {
            DialogPresenter.ShowDialog(WithServices(new FeedbackViewModel()), Window);
        }

        /// <summary>
        /// The organization's settings dialog of this program: its content processor settings.
        /// </summary>
        private void ShowOrganizationSettings()
        {
            DialogPresenter.ShowDialog(WithServices(new ContentProcessorSettingsViewModel(Client.Organizations)), Window);
        }

        private void ShowUserSettings()
        {
            DialogPresenter.ShowDialog(WithServices(new UserSettingsViewModel()), Window);
        }

        /// <summary>
        /// Order matters: design applications and polling stop first, and the server session is
        /// ended while the user is still signed in, before the session is cleared.
        /// </summary>
        private async void SignOut()
        {
            IsBusy = true;
            // Close all active applications
            _designApplicationManager.CloseAll();

            // Stop polling
            _designApplicationMonitor.StopPollingForAnyApplication();
            _designApplicationWindowFocusTracker.StopTrackingAnyWindow();

            try
            {
                // End the session on the server before signing out, so it is ended for the right user
                // (instead of another product's end-session analytics event).
                await Client.Sessions.EndAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandler?.Handle(ex, "ending the session");
            }

            // Clearing the sign-in makes the next StartSessionAsync throw until the user signs in again.
            await _authenticationTools.SignOutAsync();
            await App.EndSessionAsync();
            Logger?.LogInformation("User sign out.");

            // (Another product's Login window, shown before this one closes, and its MessageHelper dialogs: left
            // out; this program signs in through its Bootloader at start-up.)

            IsBusy = false;
            ForceClose();
        }

        /// <summary>
        /// Throws AccessTokenException when not logged in and HttpRequestException when the
        /// server rejects the session; both stop InitializeViewModelAsync before any tab loads.
        /// </summary>
        private async Task StartSessionAsync()
        {
            var user = _authenticationTools.LoggedInUser;

            if (user == null)
            {
                throw new AccessTokenException();
            }

            var session = await Client.Sessions.StartAsync();

            // The signed-in user's organisation settings (and its content processor settings) are read from the
            // server and kept in the application state with the user.
            var organizationSettings = await Client.GetOrganizationSettingsAsync(user.OrganizationId);
            var contentProcessorSettings = await Client.GetContentProcessorSettingsAsync();

            // The user's settings, permissions and roles are those the server gives with the session.
            var activeUser = new ActiveUser(user.Id, user.Email, user.DisplayName, session.IsCmsAdmin, session.IsLibraryManager,
                new ActiveOrganization(user.OrganizationId, user.OrganizationName, organizationSettings, contentProcessorSettings),
                session.Settings, session.Permissions);

            App.StartSession(App.Settings, activeUser, App.Uris);

            _appVersion = $"v{App.Version}";
            Title = App.Name;

            // (Another product's data logger, registry key, analytics start event and Revit/AutoCAD category
            // set-up: left out.)

            // The flag is cleared and saved only after the welcome dialog returns, so it shows again if the save fails.
            if (activeUser.Settings?.IsFirstLogin == true)
            {
                DialogPresenter?.ShowDialog(WithServices(new WelcomeViewModel(WithServices(new ContentProcessorSettingsViewModel(Client.Organizations)))), Window);
                activeUser.Settings.IsFirstLogin = false;
                await Client.Users.SaveSettingsAsync(activeUser.Settings);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Ids are positional starting at 1, e.g. [".rfa", ".dwg"] gives 1 and 2; an empty list
        /// gives an empty collection.
        /// </summary>
        private IReadOnlyCollection<IntIdName> FormatFileExtensionsAsIntIdName(List<string> exts)
        {
            var formattedList = new List<IntIdName>();
            var categoryId = 1;
            foreach (var ext in exts)
            {
                formattedList.Add(new IntIdName()
                {
                    Id = categoryId,
                    Name = ext
                });

                categoryId++;
            }

            return formattedList;
        }
        #endregion
    }
}
