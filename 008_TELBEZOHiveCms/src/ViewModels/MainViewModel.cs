using TELBEZO.Analytics.Clients;
using TELBEZO.Authentication;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Helpers;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Services.TelbezoExceptions;
using TELBEZO.Hive.Cms.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Enums;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.Shared.Responses.Base;
using TELBEZO.Hive.Common.Revit;
using TELBEZO.Revit.FileReader.Clients;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading.Tasks;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Models;
using TELBEZO.Hive.Cms.Api.Client;
using TELBEZO.Hive.Cms.Shared.Responses;
using TELBEZO.Hive.Cms.Resources.Exceptions.AccessToken;
using TELBEZO.Hive.Cms.UiServices.Windows.Shared.Enums;
using TELBEZO.Hive.Cms.Data.Cache;
using System.ComponentModel;
using TELBEZO.Hive.Cms.DesignApplication.Events;
using TELBEZO.Hive.Cms.Services;
using TELBEZO.Util.DebugTools;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Revit.FamilyPreviewGeneratorUI.Clients;
using TELBEZO.Hive.Cms.Revit;
using System.Linq;
using TELBEZO.Hive.Cms.Exceptions;
using TELBEZO.Hive.Cms.Shared.Responses.Data;
using Infragistics.Windows.Editors;
using System.IO;
using TELBEZO.Hive.Cms.Shared.Revit.Enums;

using System.Windows;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Main screen view model: starts the user's session, wires crash and exit handlers and backs
    /// the menu commands for searches, feedback, settings and sign-out.
    /// </summary>
    public class MainViewModel : ViewModelBase, IMainViewModel
    {
        #region Fields

        private readonly IAppUpdater _appUpdater;
        private readonly IAuthenticationTools _authenticationTools;
        private readonly IAppSessionAnalyticsClient _appSessionAnalyticsClient;
        private readonly IDesignApplicationMonitor _designApplicationMonitor;
        private readonly IDesignApplicationScanner _designApplicationScanner;
        private readonly IDesignApplicationWindowFocusTracker _designApplicationWindowFocusTracker;
        private readonly IWelcomeViewModel _welcomeViewModel;
        private readonly ISupportClient _supportClient;

        private string _appName;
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
        private readonly ICommand _searchFavoriteContentCommand;
        private readonly ICommand _showOrganizationSettingsCommand;
        private readonly ICommand _sendFeedbackCommand;
        private readonly ICommand _showUserSettingsCommand;
        private readonly ICommand _signOutCommand;
        private ICommand _togglePiningWindowCommand;

        #endregion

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

        #region Event Listeners

        private void AddContentViewModel_ExecuteShowAddContentTab(object sender, bool e)
        {

        }


        #endregion

        /// <summary>
        /// Order matters: the session must exist and organisation settings must be loaded before
        /// the home and add-content tabs initialise, since they read the app model filled in here.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
            await StartSessionAsync();

            // Runs after StartSessionAsync so the cloud folders are resolved for the signed-in
            // user.
            ResourceDispatcher.Current.RefreshCloudFolders();

            _homeViewModel.TelbezoAppModel = ApplicationModel.Current.TelbezoAppModel;

            await (_homeViewModel as ViewModelBase).InitializeViewModelAsync();


            _addContentViewModel.TelbezoAppModel = ApplicationModel.Current.TelbezoAppModel;

            await (_addContentViewModel as ViewModelBase).InitializeViewModelAsync();

            // Cleared only after both child tabs finish; if any earlier await throws, the loading
            // state stays on.
            this.IsLoading = false;

            // Hooked here rather than in the constructor, so the log service is flushed only once
            // a session has started it.
            Application.Current.Exit += Current_Exit;

            if (ApiClientManager.Instance.HiveConfiguration.CheckAppUpdate)
            {
                // Queued at ApplicationIdle so the update prompt appears after the main screen has
                // rendered and does not hold up initialisation.
                ApplicationManager.Current.Dispatcher.BeginInvoke(
                    new Func<Task>(CheckForUpdateAsync), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }

            if (ApiClientManager.Instance.HiveConfiguration.EnableErrorAnalytics)
            {
                // Crash handlers are attached only when the loaded configuration enables error
                // analytics; otherwise unhandled exceptions follow default runtime behaviour.
                Application.Current.DispatcherUnhandledException += CurrentDispatcher_UnhandledException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }
        }

        /// <summary>
        /// async void because it overrides a void method; callers cannot await the analytics call,
        /// and base.Close runs only after it completes.
        /// </summary>
        protected override async void Close(bool canceled = false)
        {
            // A cancelled close does nothing at all, including not calling base.Close.
            if (!canceled)
            {
                var analyticsEventArguments = new Dictionary<string, string>();

                analyticsEventArguments.Add(AnalyticsFields.UserId.ToString(), AppModel.Current.UserDetails.Id.ToString());
                // Network fields are sent as empty strings so the event always carries the same
                // set of keys.
                analyticsEventArguments.Add(AnalyticsFields.LocalIp.ToString(), "");
                analyticsEventArguments.Add(AnalyticsFields.LocalPort.ToString(), "");
                analyticsEventArguments.Add(AnalyticsFields.RemoteIp.ToString(), "");
                analyticsEventArguments.Add(AnalyticsFields.Application.ToString(), ApplicationModel.Current.TelbezoAppModel.NameWithoutSpaces.ToUpper());
                analyticsEventArguments.Add(ApplicationAnalyticsFields.Version.ToString(), $"{LocalAssembly.Current.Version}");
                analyticsEventArguments.Add(ApplicationAnalyticsFields.OS.ToString(), $"{AppModel.Current.UserDetails.UserOperatingSystem}");

                var appSessionEvent = new AppSessionAnalyticsEvent();
                appSessionEvent.EventName = AnalyticsEventNames.EndSession;
                appSessionEvent.ApplicationMetadataArguments = analyticsEventArguments;
                // Only this end-session event sets a log duration; the sign-out one leaves it
                // unset.
                appSessionEvent.LogDurationSeconds = 10;

                // Only log our exit analytics if we have a DesignApplication or the win explorer open
                if (ApplicationManager.Hive.HasAnyActiveApplication() || ApplicationManager.Hive.IsWinExplorerRunning())
                {
                    await _appSessionAnalyticsClient.LogEndSessionMessageAsync(appSessionEvent);
                }

                base.Close();
            }
        }

        #region Commands Methods

        private void About()
        {
            MessageHelper.ExecuteShowAboutDialogMethod();
        }

        private void RequestMethod()
        {
            MessageHelper.ExecuteShowRequestDialogMethod();
        }

        private bool CanSaveSearch() => true;

        /// <summary>
        /// Runs at idle priority after start-up; if the updater reports an update was applied, the
        /// app shuts down at once.
        /// </summary>
        private async Task CheckForUpdateAsync()
        {
            DebugManager.Instance.LogInformation($"Checking for new {ApplicationConstants.Application} version.");

            var appHasUpdateMsg = GlobalizationServices.GetResourceString("AppUpdateMessage_HasUpdate");
            var appDownloadedMsg = GlobalizationServices.GetResourceString("AppUpdateMessage_DownloadUpdate");
            var downloadBtnText = GlobalizationServices.GetResourceString("AppUpdateMessage_Download");
            var cancelBtnTxt = GlobalizationServices.GetResourceString("AppUpdateMessage_Cancel");

            // Resource strings are resolved here so the updater dialog shows in the user's
            // language.
            var appUpdated = await _appUpdater.UpdateAsync(appHasUpdateMsg, appDownloadedMsg, downloadBtnText, cancelBtnTxt);

            // close app if update available
            if (appUpdated)
            {
                ForceClose();
            }
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            // Flush and close our server logger
            DataLoggerManager.StopLogService();
        }

        /// <summary>
        /// Shows the error dialog but never sets e.Handled, so the exception still follows WPF's
        /// default handling after the dialog closes.
        /// </summary>
        private void CurrentDispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var runTimeWaitingDialog = new TelbezoRunTimeWaitingDialog();
            runTimeWaitingDialog.SetExeceptionMessageText(e.Exception.Message);
            // StackTrace can be null for an exception that was never thrown, which would make this
            // line throw inside the handler.
            runTimeWaitingDialog.SetExeceptionDetailsText(e.Exception.StackTrace.ToString());
            runTimeWaitingDialog.SetIsReportButtonVisibility(true);
            runTimeWaitingDialog.ShowDialog();
        }

        /// <summary>
        /// ExceptionObject is typed object and may not be an Exception, so details are added only
        /// when a stack trace is available.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var runTimeWaitingDialog = new TelbezoRunTimeWaitingDialog();
            runTimeWaitingDialog.SetExeceptionMessageText(e.ExceptionObject.ToString());

            if (e.ExceptionObject is Exception exception && exception.StackTrace != null)
            {
                runTimeWaitingDialog.SetExeceptionDetailsText(exception.StackTrace.ToString());
            }
            runTimeWaitingDialog.SetIsReportButtonVisibility(true);
            runTimeWaitingDialog.ShowDialog();
        }

        private void DisplayWelcomeDialog() => _welcomeViewModel.ShowDialog();
        

        /// <summary>
        /// async void event target: exceptions from either API call are not returned to the caller
        /// and reach the dispatcher handler instead.
        /// </summary>
        private async void ExecuteSavedSearch(SavedSearch savedSearch)
        {
            SearchResult_New searchResult;

            // Determine if we have an organization saved search which is executed on an individual file
            if (savedSearch.SearchTypeEnum == SearchTypeEnum.PartNumber)
            {
                var lessonDetailsResponseObject = await ApiClientManager.Instance.LessonClient.GetLessonByPartNumberAsync(
                    AppModel.Current.OrganizationSettings.VaultSettings.VaultGuid,
                    savedSearch.PartNumber);

                searchResult = new SearchResult_New
                {
                    Lessons = new List<FileLesson>() { lessonDetailsResponseObject.Lesson },
                    LessonFiles = lessonDetailsResponseObject.Files,
                    LessonResults = lessonDetailsResponseObject.Lesson != null ? 1 : 0
                };
            }
            else
            {
                // Run our search
                searchResult = await ApiClientManager.Instance.SearchClient.ExecuteSearchAsync(AppModel.Current.UserDetails.Id, AppModel.Current.OrganizationSettings.VaultSettings.VaultGuid, savedSearch);
            }

            // Swith to search tab
            HomeViewModel.CurrentHomeScreen = HomeScreen.SearchResults;
            // Populate Files on the search tab
            SearchContentViewModel.EntityFiles = searchResult;
            // Initialize our tab
            await SearchContentViewModel.InitializeViewModelAsync();
        }

        private void GoToHome() => HomeViewModel.CurrentHomeScreen = HomeScreen.Home;

        private void PopulateUserSettings()
        {
        }

        private void SavedSearchesViewModel_ExecuteSavedSearch(object sender, SavedSearch savedSearch) => ExecuteSavedSearch(savedSearch);
          
        

        /// <summary>
        /// Name embeds the current query text, e.g. text wall gives Search: "wall".
        /// </summary>
        private void SaveSearch()
        {
            // Generate our name
            var searchName = $"Search: \"{HomeViewModel.SearchText}\"";

            // Get our current filters
            var filters = SearchContentViewModel.SelectedItemsFilterRoot.GetNonEmptyChildGroupings();

            // Package up as a new SavedSearch
            var savedSearch = new SavedSearch(searchName, filters);

            // update users views and persist
            SavedSearchesViewModel.AddSavedSearch(savedSearch);
            // Fire-and-forget: the menu updates immediately and a failed upload is not reported
            // here.
            _ = SaveUserSettingsAsync();
        }
        

        /// <summary>
        /// Replaces the stored saved-search list with the whole current view list, so removals also
        /// persist.
        /// </summary>
        private async Task SaveUserSettingsAsync()
        {
            // Get our user preferences
            var userPreference = ApplicationModel.Current.UserDetails.UserPreferenceDetails;
            // Ensure we have the most recent saved searches
            userPreference.SavedSearches = SavedSearchesViewModel.SavedSearchItems.OfType<SavedSearch>().ToList();
            // Update our user's preferences
            await ApiClientManager.Instance.UserClient.UpdateUserPreferenceAsync(AppModel.Current.UserDetails.Id, userPreference);
        }

        /// <summary>
        /// Unlike ExecuteSavedSearch, the search tab is not re-initialised after its results are
        /// replaced.
        /// </summary>
        private async void SearchFavoriteContent()
        {
            var searchResult = await ApiClientManager.Instance.UserClient.GetUserFavoriteDetailsAsync(AppModel.Current.UserDetails.Id);
            HomeViewModel.CurrentHomeScreen = HomeScreen.SearchResults;
            SearchContentViewModel.EntityFiles = searchResult;
        }


        /// <summary>
        /// Feedback is sent with the fields _appName and _appVersion; _appVersion is set during
        /// StartSessionAsync.
        /// </summary>
        private async void SendFeedback()
        {
            var response = await _supportClient.SendKnowledgeBaseToSupportAsync(_appName, _appVersion);

            // On failure the error is logged and no dialog opens.
            if (!response.IsSuccessServerDataObject())
            {
                MessageHelper.Log(LogSeverity.Error, response);
                return;
            }

            var buttonResults = await MessageHelper.MessageBox($"A file has been created at {response.Data} and the Support site has opened. Please attach this file to your ticket on the support site to submit your bug report.", "File Created and Support Site Opened. Submit Path to Attach", DialogStyleEnum.Information);

            if (buttonResults == DialogResultEnum.OK)
            {
                // response.Data is the created file path from the message above, passed to
                // Explorer to show it.
                System.Diagnostics.Process.Start("explorer.exe", response.Data);
            }
        }

        private void ShowOrganizationSettings()
        {
            MessageHelper.ExecuteShowOrganizationSettingsDialogMethod();
        }

        private void ShowUserSettings()
        {
            MessageHelper.ExecuteShowPreferencesDialogMethod();
        }

        /// <summary>
        /// Order matters: design applications and polling stop first, and the end-session event is
        /// awaited while the user id is still available, before the session is cleared.
        /// </summary>
        private async void SignOut()
        {
            ApplicationManager.Current.Spinner.ShowSpinnerAndText(Resources.Strings.GENERIC_LOGGING_OUT);
            // Close all active applications
            ApplicationManager.Hive.CloseAll();

            // Stop polling
            _designApplicationMonitor.StopPollingForAnyApplication();
            _designApplicationWindowFocusTracker.StopTrackingAnyWindow();

            // Log our message before logging out so we have accurate UserId
            var analyticsEventArguments = new Dictionary<string, string>();

            analyticsEventArguments.Add(AnalyticsFields.UserId.ToString(), AppModel.Current.UserDetails.Id.ToString());
            analyticsEventArguments.Add(AnalyticsFields.LocalIp.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.LocalPort.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.RemoteIp.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.Application.ToString(), ApplicationModel.Current.TelbezoAppModel.NameWithoutSpaces.ToUpper());
            analyticsEventArguments.Add(ApplicationAnalyticsFields.Version.ToString(), $"{LocalAssembly.Current.Version}");
            analyticsEventArguments.Add(ApplicationAnalyticsFields.OS.ToString(), AppModel.Current.UserDetails.UserOperatingSystem);

            var appSessionEvent = new AppSessionAnalyticsEvent();
            appSessionEvent.EventName = AnalyticsEventNames.EndSession;
            appSessionEvent.ApplicationMetadataArguments = analyticsEventArguments;

            await _appSessionAnalyticsClient.LogEndSessionMessageAsync(appSessionEvent);


            // Clearing the session makes GetCurrentLoginSessionStatus report not logged in, so the
            // next StartSessionAsync throws until the user signs in again.
            _authenticationTools.CurrentSession = null;
            MessageHelper.Log(LogSeverity.Information, "User sign out.");


            // Pairs with the subscription in StartSessionAsync so a later session does not receive
            // messages twice.
            MessageHelper.MessageReceived -= MessageHelper_MessageReceived;

            // The login window is shown before this one closes so the app keeps an open window.
            var loginView = new Login();
            loginView.Show();

            ForceClose();

            //Close All Dialog Forms in MessageHelper class
            MessageHelper.CloseAllDialogs();
        }

        /// <summary>
        /// Throws AccessTokenException when not logged in and IdentityClientException when the
        /// server rejects the session; both stop InitializeViewModelAsync before any tab loads.
        /// </summary>
        private async Task StartSessionAsync()
        {
            var status = _authenticationTools.GetCurrentLoginSessionStatus();

            if (status != TELBEZO.Authentication.Data.LoginSessionStatus.LoggedIn)
            {
                throw new AccessTokenException();
            }

            // The session carries the client name from the login details before it is sent to the
            // server.
            _authenticationTools.CurrentSession.ClientName = _authenticationTools.CurrentSession.LoginUserDetail.Client.Name;
            var response = await ApiClientManager.Instance.IdentityClient.StartSessionAsync(_authenticationTools.CurrentSession);
            if (response.Status != StatusEnum.Success)
            {
                var errorMessage = $"Server returned error. ApiRequest Status: {response.Status}";
                DebugManager.Instance.LogError(errorMessage);
                var exception = new IdentityClientException(errorMessage);
                exception.Source = this.GetType().Name;
                throw exception;
            }

            // Configuration is loaded here and read later in InitializeViewModelAsync for the
            // update and error-analytics switches.
            await ApiClientManager.Instance.HiveConfiguration.LoadSettingsAsync();

            // Init Data Logger Client
            var loggingConfigs = new DataLoggerConfiguration(
                response.ApplicationSetting.Configurations.LoggingFrequency,
                ResourceDispatcher.Current.GetLogDirectory(),
                response.ApplicationSetting.Configurations.DeleteLoggingHIstoryFlag,
                response.ApplicationSetting.Configurations.DeleteLoggingLogDaysOld
                );

            // The logger starts only when user details came back; later lines still dereference
            // response.UserDetails without this check.
            if (response.UserDetails != null)
            {
                var dataLoggerService = new DataLoggerService(loggingConfigs, response.UserDetails.LastName);
                dataLoggerService.StartLogService();
            }



            AppModel.Current.UserDetails = response.UserDetails;

            var clientRk = response.ApplicationSetting.Configurations.ClientRegistryKey;

            var organizationSettings = await ApiClientManager.Instance.OrganizationClient.GetOrganizationSettingsDetailsAsync(clientRk);

            DebugManager.Instance.LogInformation($"this PC is using {ApiClientManager.Instance.IdentityClient.Configurations.VaultServiceName} endpoint");

            // The shared log path is written to the registry only when a path is configured; a
            // blank or whitespace value skips it.
            if (!string.IsNullOrWhiteSpace(ApiClientManager.Instance.HiveConfiguration.AllUsersRegistryKeyPath))
            {
                var allUsersClientRegistryKey = new ClientRegistryKey(ApiClientManager.Instance.HiveConfiguration.AllUsersRegistryKeyPath);

                allUsersClientRegistryKey.SetValue(ApplicationDefaults.UserLogDirectory, Path.Combine(ResourceDispatcher.Current.AppDataFolder, ApplicationDefaults.Logs, ApplicationDefaults.CMS));
            }
            ApplicationManager.Current.MainWindow.Title = Resources.Strings.MAIN_WINDOW_TITLE;

            AppModel.Current.OrganizationSettings = organizationSettings;

            _appVersion = $"v{LocalAssembly.Current.Version}";

            // Card image sizes depend on the user's stored preference, so they refresh only after
            // settings load.
            var userSettings = await ApiClientManager.Instance.UserClient.GetUserSettingsAsync(response.UserDetails.Id);

            ResourceDispatcher.Current.RefreshCardImages(userSettings.UserPreference.CardViewSize);
            #region Analytics Message
            MessageHelper.Log(LogSeverity.Information, $"{_appName} launched");

            var analyticsEventArguments = new Dictionary<string, string>();

            analyticsEventArguments.Add(AnalyticsFields.UserId.ToString(), response.UserDetails.Id.ToString());
            analyticsEventArguments.Add(AnalyticsFields.LocalIp.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.LocalPort.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.RemoteIp.ToString(), "");
            analyticsEventArguments.Add(AnalyticsFields.Application.ToString(), ApplicationModel.Current.TelbezoAppModel.NameWithoutSpaces.ToUpper());
            analyticsEventArguments.Add(ApplicationAnalyticsFields.Version.ToString(), $"{LocalAssembly.Current.Version}");
            analyticsEventArguments.Add(ApplicationAnalyticsFields.OS.ToString(), response.UserDetails.UserOperatingSystem);

            var appSessionEvent = new AppSessionAnalyticsEvent();
            appSessionEvent.EventName = AnalyticsEventNames.StartSession;
            appSessionEvent.ApplicationMetadataArguments = analyticsEventArguments;

            // Subscribed once per session; SignOut unsubscribes to keep the handler from being
            // added twice.
            MessageHelper.MessageReceived += MessageHelper_MessageReceived;
            #endregion

            await _appSessionAnalyticsClient.LogStartSessionMessageAsync(appSessionEvent);

            // Supported family types are loaded before the category lists below are built.
            await response.ApplicationSetting.GetSupportedFamilyTypesAsync();

            // A year of 0 or less skips Revit category setup entirely.
            if (AppModel.Current.RevitCurrentYear > 0)
            {
                await TELBEZO.Revit.FamilyPreviewGeneratorUI.ResourceDispatcher.StatusUpgradeAsync();

                RevitCategory[] supportedCategories;

                // Without a custom list the built-in categories are used unchanged.
                if (string.IsNullOrEmpty(ConfigurationManager.CustomSupportedRevitCategory))
                {
                    supportedCategories = RevitToolsHelper.SupportedCategories;
                }                    
                else
                {
                    var categories = RevitToolsHelper.SupportedCategories.ToList();
                    var revitCategoryIndex = -1;
                
                    // Comma-separated list, e.g. Doors,Widget: a name already known keeps its Id
                    // and filter category but is reset to Item, Unspecified and Default; an
                    // unknown name is appended with Id -1 as a GeneralModel. Entries are not
                    // trimmed, so a space after a comma makes a separate name.
                    var customCategory = ConfigurationManager.CustomSupportedRevitCategory.Split(',');
                    foreach (var category in customCategory)
                    {
                        revitCategoryIndex = categories.FindIndex(new Predicate<RevitCategory>((RevitCategory c) => c.Name == category));
                        if (revitCategoryIndex != -1)
                            categories[revitCategoryIndex] = new RevitCategory { Name = category, Id = categories[revitCategoryIndex].Id, FilterCategoryEnum = categories[revitCategoryIndex].FilterCategoryEnum, ContentTypeEnum = ContentTypeEnum.Item, LessonTypeEnum = LessonTypeEnum.Unspecified, VersionType = ContentVersionTypeEnum.Default };
                        else
                            categories.Add(new RevitCategory { Name = category, Id = -1, FilterCategoryEnum = FilterCategoryEnum.GeneralModel, ContentTypeEnum = ContentTypeEnum.Item, LessonTypeEnum = LessonTypeEnum.Unspecified, VersionType = ContentVersionTypeEnum.Default });
                    }
                    supportedCategories = categories.ToArray();
                }
                // Replaces the shared static list used elsewhere in the app.
                RevitToolsHelper.SupportedCategories = supportedCategories;
            }

            // AutoCAD categories are a fixed set of four; each keeps the constructor defaults,
            // disabled and unselected.
            if (AppModel.Current.AcadCurrentYear > 0)
            {
                AcadCategory[] supportedCategories;

                var acadCategories = new List<AcadCategory>() {
                            new AcadCategory
                            {
                                Name = "Scheme"
                            }
                };

                acadCategories.Add(new AcadCategory
                {
                    Name = "Dynamic Block Table"
                });

                // Dynamic Block
                acadCategories.Add(new AcadCategory
                {
                    Name = "Dynamic Block Individual"
                });

                acadCategories.Add(new AcadCategory
                {
                    Name = "Dynamic Block Table Project File"
                });


                supportedCategories = acadCategories.ToArray();

                AcadToolsHelper.SupportedCategories = supportedCategories;
            }

            // The flag is cleared and saved only after the welcome dialog returns, so it shows
            // again if the save fails.
            if (userSettings.UserPreference.IsFirstLogin)
            {
                DisplayWelcomeDialog();
                userSettings.UserPreference.IsFirstLogin = false;
                await ApiClientManager.Instance.UserClient.UpdateUserPreferenceAsync(AppModel.Current.UserDetails.Id, userSettings.UserPreference);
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
