using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.CommandActions;
using TELBEZO.Hive.Cms.Helpers;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewRoutes;
using TELBEZO.Hive.Cms.Views;
using TELBEZO.Util.LoggingTools;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Viewmodel for the home tile view.
    /// </summary>
    public class HomeViewModel : ViewModelBase, IHomeViewModel
    {
        #region local variables

        private readonly IHomeTileCache _homeTileCache;
        private readonly IHomeTileClient _homeTileClient;
        private readonly ObservableRangeCollection<HomeSubTile> _homeSubTiles;
        private readonly ILibraryCache _libraryCache;
        private readonly IRevitCategoryCache _revitCategoryCache;
        private readonly IAcadCategoryCache _acadCategoryCache;
        private readonly ISavedSearchCache _savedSearchCache;
        private readonly ITagCache _tagCache;
        private readonly IAddContentViewModel _addContentViewModel;
        private string _homeSubTileFilterText;
        private HomeScreen _activeScreen;
        private string _filterPlaceholder;
        private string _header;
        private string _headerImageSource;
        private TELBEZO.Hive.Cms.Shared.Models.HomeTile _currentHomeTile;
        private bool _canOpenManagementPortal;
        private bool _canManageHomeTile;

        #endregion


        /// <summary>
        /// The home screen over the program's caches (home tiles, libraries, Revit/AutoCAD categories, saved searches,
        /// tags); the home tile client saves the tiles' order (configure home); files dropped on it go to the
        /// add-content screen.
        /// </summary>
        public HomeViewModel(ICacheManager cacheManager, IHomeTileClient homeTileClient, IAddContentViewModel addContentViewModel)
        {
            _addContentViewModel = addContentViewModel;
            Cache = cacheManager;
            _homeTileCache = cacheManager.HomeTiles;
            _libraryCache = cacheManager.Libraries;
            _revitCategoryCache = cacheManager.RevitCategories;
            _acadCategoryCache = cacheManager.AcadCategories;
            _savedSearchCache = cacheManager.SavedSearches;
            _tagCache = cacheManager.Tags;
            _homeTileClient = homeTileClient;
            _homeSubTiles = new ObservableRangeCollection<HomeSubTile>();
            HomeTileView = System.Windows.Data.CollectionViewSource.GetDefaultView(_homeTileCache);
            HomeSubTileView = System.Windows.Data.CollectionViewSource.GetDefaultView(_homeSubTiles);
            ConfigureHomeCommand = new RelayCommand(ConfigureHome);
            OpenManagementPortalCommand = new RelayCommand(OpenManagementPortal);
            DisplayHomeViewCommand = new RelayCommand(DisplayHomeView);
            ExecuteHomeTileCommand = new RelayCommand<Shared.Models.HomeTile>(ExecuteHomeTile);
            ExecuteHomeSubTileCommand = new RelayCommand<HomeSubTile>(ExecuteHomeSubTile);
            RefreshCommand = new RelayCommand(Refresh);
            ManageCommand = new RelayCommand(Manage);
        }

        #region public variables

        /// <summary>
        /// The <see cref="System.ComponentModel.ICollectionView"/> for the home tile collection.
        /// </summary>
        public ICollectionView HomeTileView { get; }

        /// <summary>
        /// The <see cref="System.ComponentModel.ICollectionView"/> for the home sub tile collection.
        /// </summary>
        public ICollectionView HomeSubTileView { get; }

        /// <summary>
        /// Provides access to the filter text for the filter box.
        /// </summary>
        public string HomeSubTileFilterText
        {
            get => _homeSubTileFilterText;
            set
            {
                _homeSubTileFilterText = value;
                OnPropertyChanged(nameof(HomeSubTileFilterText));
                // Mended: the view filters again with the new text (its filter ran only on a change of the sub tiles).
                HomeSubTileView.Refresh();
            }
        }

        /// <summary>
        /// Boolean representing whether the user can open the management portal.
        /// </summary>
        public bool CanOpenManagementPortal
        {
            get => _canOpenManagementPortal;
            set
            {
                _canOpenManagementPortal = value;
                OnPropertyChanged(nameof(CanOpenManagementPortal));
            }
        }

        /// <summary>
        /// Boolean representing whether the user can manage the home tile.
        /// </summary>
        public bool CanManageHomeTile
        {
            get => _canManageHomeTile;
            set
            {
                _canManageHomeTile = value;
                OnPropertyChanged(nameof(CanManageHomeTile));
            }
        }

        /// <summary>
        /// The active screen for the subviews.
        /// </summary>
        public HomeScreen ActiveScreen
        {
            get => _activeScreen;
            set
            {
                _activeScreen = value;
                OnPropertyChanged(nameof(ActiveScreen));
            }
        }

        /// <summary>
        /// Command to configure the home view.
        /// </summary>
        public ICommand ConfigureHomeCommand { get; }

        /// <summary>
        /// Command to open the management portal.
        /// </summary>
        public ICommand OpenManagementPortalCommand { get; }

        /// <summary>
        /// Command to display the home view.
        /// </summary>
        public ICommand DisplayHomeViewCommand { get; }

        /// <summary>
        /// Command to open the specified hometile.
        /// </summary>
        public ICommand ExecuteHomeTileCommand { get; }

        /// <summary>
        /// Command to open the specified home sub tile.
        /// </summary>
        public ICommand ExecuteHomeSubTileCommand { get; }

        /// <summary>
        /// Command to refresh the specified hometile content.
        /// </summary>
        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Command to manage the specified hometile.
        /// </summary>
        public ICommand ManageCommand { get; }

        /// <summary>
        /// The filter textbox placeholder text.
        /// </summary>
        public string FilterPlaceholder
        {
            get => _filterPlaceholder;
            set
            {
                _filterPlaceholder = value;
                OnPropertyChanged(nameof(FilterPlaceholder));
            }
        }

        /// <summary>
        /// The Hometile header.
        /// </summary>
        public string Header
        {
            get => _header;
            set
            {
                _header = value;
                OnPropertyChanged(nameof(Header));
            }
        }

        /// <summary>
        /// The Hometile header image source.
        /// </summary>
        public string HeaderImageSource
        {
            get => _headerImageSource;
            set
            {
                _headerImageSource = value;
                OnPropertyChanged(nameof(HeaderImageSource));
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Opens the users web browser and navigates them to the hive management portal.
        /// </summary>
        private void OpenManagementPortal()
        {
            try
            {
                // Process.Start on the portal address opens it with the system default handler.
                // Any exception, such as no handler being registered, is logged and shown as a
                // message instead of rethrown.
                System.Diagnostics.Process.Start(Shared.Client.Constants.AdminPortal);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                AddMessage(Shared.Localization.Notifications.Message_Error_Planned);
            }
        }

        /// <summary>
        /// The files dropped on the home screen go to the add-content screen: lists them there (as AutoCAD blocks
        /// when a drawing is among them, as its add-files dialog does) and shows that screen; a drop without files
        /// changes nothing.
        /// </summary>
        public void AnalyzeFiles(IEnumerable<string> filePaths)
        {
            var paths = filePaths?.ToList();
            if (paths == null)
                return;
            _addContentViewModel.AddFiles(paths, paths.Any(f => string.Equals(Path.GetExtension(f), ".dwg", StringComparison.OrdinalIgnoreCase)));
            App.ActiveView = ActiveView.AddContents;
        }

        /// <summary>
        /// Shared by the sub tile collection and the home tile cache. Any change in either
        /// refreshes both views, so each Clear and AddRange in PopulateSubView triggers a full
        /// refresh.
        /// </summary>
        private void Cache_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HomeTileView.Refresh();
            HomeSubTileView.Refresh();
            AllowInteraction();
        }


        #endregion

        #region inherited methods

        /// <summary>
        /// Initializes the viewmodel asynchronously.
        /// </summary>
        /// <returns>Returns task.</returns>
        public override async Task InitializeViewModelAsync()
        {
            try
            {
                await base.InitializeViewModelAsync();

                // Handlers are added each time initialization runs and are never removed here, so
                // running it twice would refresh twice per change.
                _homeSubTiles.CollectionChanged += Cache_CollectionChanged;
                _homeTileCache.CollectionChanged += Cache_CollectionChanged;

                CanOpenManagementPortal = GetPermissionsChecker().CheckPermission(TELBEZO.Authentication.Data.Constants.AdminPermission);
                var homeTileRolePermissionsExists = GetPermissionsChecker().CheckPermission(Shared.Client.Constants.HomeTileRolePermission);
                var homeSubTileRolePermissionsExists = GetPermissionsChecker().CheckPermission(Shared.Client.Constants.HomeSubTileRolePermission);
                var homeTileFeaturePermissionsExists = GetPermissionsChecker().CheckPermission(Shared.Client.Constants.HomeTileFeaturePermission);
                var homeSubTileFeaturePermissionsExists = GetPermissionsChecker().CheckPermission(Shared.Client.Constants.HomeSubTileFeaturePermission);
                // Each permission check is a separate call, so one that throws stops every later
                // step, and only the catch and finally below then run.
                var homeTilePermissionsExists = homeTileRolePermissionsExists && homeSubTileRolePermissionsExists && homeTileFeaturePermissionsExists && homeSubTileFeaturePermissionsExists;
                var homeSubTilePermissionsExists = GetPermissionsChecker().CheckPermission(TELBEZO.Authentication.Data.Constants.AdminPermission);

                // The home tile cache is refreshed only when one of the two permission results is
                // true. Otherwise it keeps whatever it already holds and management is switched
                // off.
                if (homeTilePermissionsExists || homeSubTilePermissionsExists)
                {
                    await _homeTileCache.RefreshAsync();
                    // _currentHomeTile is only set when a tile or picker choice is executed, so on
                    // first initialization this copy may be null and only the admin check can
                    // grant management.
                    var homeTile = _currentHomeTile;
                    // && binds tighter than ||, so this reads (homeTile != null &&
                    // homeTilePermissionsExists) || homeSubTilePermissionsExists. A user with
                    // AdminPermission can always manage, whatever the tile.
                    CanManageHomeTile = homeTile != null && homeTilePermissionsExists || homeSubTilePermissionsExists;
                }
                else
                {
                    CanManageHomeTile = false;
                }

                // Each cache is refreshed only if the matching feature permission is held. Caches
                // the user lacks stay unloaded, and the sub views built from them will come up
                // empty.
                if (GetPermissionsChecker().CheckPermission(Shared.Client.Constants.LibrariesFeaturePermission))
                {
                    await _libraryCache.RefreshAsync();
                }
                if (GetPermissionsChecker().CheckPermission(Shared.Client.Constants.TagsFeaturePermission))
                {
                    await _tagCache.RefreshAsync();
                }
                if (GetPermissionsChecker().CheckPermission(Shared.Client.Constants.RevitCategoriesFeaturePermission))
                {
                    await _revitCategoryCache.RefreshAsync();
                }
                if (GetPermissionsChecker().CheckPermission(Shared.Client.Constants.AcadCategoriesFeaturePermission))
                {
                    await _acadCategoryCache.RefreshAsync();
                }
                if (GetPermissionsChecker().CheckPermission(Shared.Client.Constants.SavedSearchFeaturePermission))
                {
                    await _savedSearchCache.RefreshAsync();
                }
                // DisplayHomeView runs last so the home screen shows the freshly refreshed caches.
                // An exception in any earlier refresh skips it and leaves the previous screen in
                // place.
                DisplayHomeView();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                AddMessage(Shared.Localization.Notifications.Message_Error_Planned);
            }
            finally
            {
                // Runs on success and failure alike, so the view is never left locked after
                // initialization.
                AllowInteraction();
            }
        }

        #endregion

        #region local methods

        /// <summary>
        /// Refreshes the view by clearing the search and refreshing the cache.
        /// </summary>
        private async void Refresh()
        {
            try
            {
                ClearEnterComplete();
                // Screens with no case here are not reloaded, and the refresh only clears the
                // enter state.
                switch (ActiveScreen)
                {
                    // Reload the cache for the given home tiles, and the sub tiles shown from it.
                    case HomeScreen.MyLibraries:
                        await _libraryCache.RefreshAsync();
                        _homeSubTiles.Reset(_libraryCache.Select(l => new HomeSubTile(l.Name, Shared.Models.HomeTileType.MyLibraries, l)));
                        break;
                    case HomeScreen.RevitCategories:
                        await _revitCategoryCache.RefreshAsync();
                        _homeSubTiles.Reset(_revitCategoryCache.Select(rc => new HomeSubTile(rc.Name, Shared.Models.HomeTileType.RevitCategories, rc)));
                        break;
                    case HomeScreen.AcadCategories:
                        await _acadCategoryCache.RefreshAsync();
                        _homeSubTiles.Reset(_acadCategoryCache.Select(rc => new HomeSubTile(rc.Name, Shared.Models.HomeTileType.AcadCategories, rc)));
                        break;
                    case HomeScreen.SavedSearches:
                        await _savedSearchCache.RefreshAsync();
                        _homeSubTiles.Reset(_savedSearchCache.Select(ss => new HomeSubTile(ss.Name, Shared.Models.HomeTileType.SavedSearches, ss)));
                        break;
                    case HomeScreen.Tags:
                        await _tagCache.RefreshAsync();
                        _homeSubTiles.Reset(_tagCache.Select(t => new HomeSubTile(t.Name, Shared.Models.HomeTileType.Tags, t)));
                        break;
                    // If the user clicked the refresh icon whilst on the home view, reload it.
                    case HomeScreen.Home:
                        // Going back to the home view also empties the sub tiles and forgets the
                        // current tile.
                        DisplayHomeView();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                AddMessage(Shared.Localization.Notifications.Message_Error_SomethingWentWrong_RefreshingPage);
            }
            finally
            {
                AllowInteraction();
            }
        }

        /// <summary>
        /// Executes the management view that has been requested by the user.
        /// </summary>
        private void Manage()
        {
            switch (ActiveScreen)
            {
                // Home tiles create does not exist. This button disappears when not on a management page.
                case HomeScreen.Tags:
                    new ManageTagView().Show();
                    break;
                case HomeScreen.RevitCategories:
                    new ManageRevitCategoryView().Show();
                    break;
                case HomeScreen.AcadCategories:
                    new ManageAcadCategoryView().Show();
                    break;
                case HomeScreen.SavedSearches:
                    new ManageSavedSearchView().Show();
                    break;
                case HomeScreen.MyLibraries:
                    new ManageMyLibraryView().Show();
                    break;
            }
            // Refresh runs right after Show returns, as the manage windows are opened without
            // waiting for them to close. It is async void, so Manage does not wait for it and its
            // errors are handled inside Refresh.
            Refresh();
        }

        /// <summary>
        /// Opens the configure home tile menu.
        /// </summary>
        public void ConfigureHome()
        {
            switch (ActiveScreen)
            {
                case HomeScreen.MyLibraries:
                    new ManageMyLibraryView().Show();
                    break;
                case HomeScreen.RevitCategories:
                    new ManageRevitCategoryView().Show();
                    break;
                case HomeScreen.AcadCategories:
                    new ManageAcadCategoryView().Show();
                    break;
                case HomeScreen.SavedSearches:
                    new ManageSavedSearchView().Show();
                    break;
                case HomeScreen.Tags:
                    new ManageTagView().Show();
                    break;
                case HomeScreen.Home:
                    // The home tile picker (HomeTilePickerView) exists nowhere; here the configure-home dialog
                    // (ConfigureHomeViewModel) reorders and saves the tiles.
                    //IHomeTilePickerView homeTilePickerView = new HomeTilePickerView();
                    //// The tile is applied only if the picker closed with a true result. Cancelling
                    //// keeps the current screen unchanged.
                    //if (homeTilePickerView.ShowWindow())
                    //{
                    //    // This cast assumes the picker view's DataContext is a
                    //    // HomeTilePickerViewModel. Any other type throws InvalidCastException.
                    //    var homeTilePicker = (HomeTilePickerViewModel)homeTilePickerView.DataContext;
                    //    _currentHomeTile = homeTilePicker.CurrentTile;
                    //    PopulateSubView(_currentHomeTile);
                    //    AllowInteraction();
                    //}
                    var configureHome = new ConfigureHomeViewModel(_homeTileCache, _homeTileClient);
                    configureHome.InitializeViewModelAsync().GetAwaiter().GetResult();
                    // Saved tiles carry their new Order: the home view is sorted again.
                    if (DialogPresenter.ShowDialog(configureHome, Window))
                        HomeTileView.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Displays the home view to the user.
        /// </summary>
        private void DisplayHomeView()
        {
            ActiveScreen = HomeScreen.Home;
            Header = null;
            HomeSubTileFilterText = null;
            // Clearing the sort before adding one stops sort descriptions from piling up on
            // repeated visits.
            HomeTileView.SortDescriptions.Clear();
            HomeTileView.SortDescriptions.Add(new SortDescription(Shared.UI.Constants.DisplayOrderForSortingHelper, ListSortDirection.Ascending));
            // Removing the filter ensures the home view lists every tile.
            HomeTileView.Filter = null;
            HomeTileView.Refresh();
            // Clear the sub tiles
            _homeSubTiles.Clear();
            // Clearing this means a later permission check or route treats the user as having no
            // tile chosen.
            _currentHomeTile = null;
            ClearEnterComplete();
        }

        /// <summary>
        /// Executes the home tile.
        /// </summary>
        /// <param name="homeTile"><see cref="Shared.Models.HomeTile"/>.</param>
        private void ExecuteHomeTile(Shared.Models.HomeTile homeTile)
        {
            // The route list is rebuilt on every execution. Every route whose type matches runs,
            // so duplicate routes each act on the same tile, and a tile with no route does
            // nothing.
            var routesBasedOnHomeTileType = new HomeViewRoutes(this).ReturnCommands()
                .Where(x => x.HomeTileType == homeTile.HomeTileType);

            foreach (var command in routesBasedOnHomeTileType)
            {
                command.CommandAction(homeTile);
                // The current tile is recorded only after its route's action has run, and only if
                // a route matched.
                _currentHomeTile = homeTile;
                AllowInteraction();
            }
        }

        /// <summary>
        /// Executes the home sub tile.
        /// </summary>
        /// <param name="homeSubTile"><see cref="HomeSubTile"/>.</param>
        private void ExecuteHomeSubTile(HomeSubTile homeSubTile)
        {
            var routesBasedOnHomeTileType = new HomeViewRoutes(this).ReturnCommands()
                .Where(x => x.HomeTileType == homeSubTile.Type);

            foreach (var command in routesBasedOnHomeTileType)
            {
                command.CommandAction(homeSubTile);
                AllowInteraction();
            }
        }

        /// <summary>
        /// Method to handle filter the home sub tiles.
        /// </summary>
        /// <param name="obj">Sender object.</param>
        /// <returns>True for pattern found, otherwise false.</returns>
        private bool FilterHomeSubTile(object obj)
        {
            // The text filter only applies on the libraries screen. Blank or whitespace-only text
            // keeps every item.
            if (ActiveScreen == HomeScreen.MyLibraries && !string.IsNullOrWhiteSpace(HomeSubTileFilterText))
            {
                // exclude whitespace
                var filterWords = HomeSubTileFilterText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

                // Mended: each item is tested itself (the whole collection was tested, so every item
                // was shown or hidden alike). A library tile carries only its header (name), so the
                // other fields' matches (save location, author, last used/updated, description,
                // associated with, tag applicable, OmniClass) have nothing to test here.
                var sp = (HomeSubTile)obj;
                return filterWords.All(fw => sp.HeaderMatch(fw));
            }
            // Every screen other than libraries, or an empty filter, shows all sub tiles.
            return true;
        }

        /// <summary>
        /// Method to populate the home tiles according to the users permissions.
        /// </summary>
        /// <param name="homeTile"><see cref="Shared.Models.HomeTile"/>.</param>
        internal void PopulateSubView(Shared.Models.HomeTile homeTile)
        {
            try
            {
                // Only combinations where the active screen is Home are handled. Executing a tile
                // from any other screen changes nothing here except the header image below.
                switch ((ActiveScreen, homeTile.HomeTileType))
                {

                    case (HomeScreen.Home, Shared.Models.HomeTileType.MyLibraries):
                        ActiveScreen = HomeScreen.MyLibraries;
                        Header = Shared.Localization.Messages.Screen_Title_Libraries;
                        FilterPlaceholder = Shared.Localization.Messages.Criteria_Placeholder_FilterBy_Libraries;
                        HomeSubTileView.SortDescriptions.Clear();
                        HomeSubTileView.SortDescriptions.Add(new SortDescription(nameof(HomeSubTile.Name), ListSortDirection.Ascending));
                        // The filter is attached before the sub tiles are loaded, so each added
                        // item is evaluated against the current filter text.
                        HomeSubTileView.Filter = FilterHomeSubTile;
                        _homeSubTiles.Clear();
                        _homeSubTiles.AddRange(_libraryCache.Select(l => new HomeSubTile(l.Name, Shared.Models.HomeTileType.MyLibraries, l)));
                        break;

                    case (HomeScreen.Home, Shared.Models.HomeTileType.RevitCategories):
                        ActiveScreen = HomeScreen.RevitCategories;
                        Header = Shared.Localization.Messages.Screen_Title_RevitCategories;
                        HomeSubTileView.SortDescriptions.Clear();
                        HomeSubTileView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        HomeSubTileView.Filter = null;
                        FilterPlaceholder = Shared.Localization.Messages.Criteria_Placeholder_FilterBy_RevitCategories;
                        _homeSubTiles.Clear();
                        _homeSubTiles.AddRange(_revitCategoryCache.Select(rc => new HomeSubTile(rc.Name, Shared.Models.HomeTileType.RevitCategories, rc)));
                        break;

                    case (HomeScreen.Home, Shared.Models.HomeTileType.AcadCategories):
                        ActiveScreen = HomeScreen.AcadCategories;
                        Header = Shared.Localization.Messages.Screen_Title_AcadCategories;
                        HomeSubTileView.SortDescriptions.Clear();
                        HomeSubTileView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        HomeSubTileView.Filter = null;
                        FilterPlaceholder = Shared.Localization.Messages.Criteria_Placeholder_FilterBy_AcadCategories;
                        _homeSubTiles.Clear();
                        _homeSubTiles.AddRange(_acadCategoryCache.Select(rc => new HomeSubTile(rc.Name, Shared.Models.HomeTileType.AcadCategories, rc)));
                        break;

                    case (HomeScreen.Home, Shared.Models.HomeTileType.SavedSearches):
                        ActiveScreen = HomeScreen.SavedSearches;
                        Header = Shared.Localization.Messages.Screen_Title_SavedSearch;
                        HomeSubTileView.SortDescriptions.Clear();
                        HomeSubTileView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        // This branch leaves HomeSubTileView.Filter unchanged, so whatever filter
                        // is current stays in force for saved searches.
                        FilterPlaceholder = Shared.Localization.Messages.Criteria_Placeholder_FilterBy_SavedSearches;
                        _homeSubTiles.Clear();
                        _homeSubTiles.AddRange(_savedSearchCache.Select(ss => new HomeSubTile(ss.Name, Shared.Models.HomeTileType.SavedSearches, ss)));
                        break;

                    case (HomeScreen.Home, Shared.Models.HomeTileType.Tags):
                        ActiveScreen = HomeScreen.Tags;
                        Header = Shared.Localization.Messages.Screen_Title_Tags;
                        HomeSubTileView.SortDescriptions.Clear();
                        HomeSubTileView.SortDescriptions.Add(new SortDescription(nameof(HomeSubTile.Name), ListSortDirection.Ascending));
                        HomeSubTileView.Filter = null;
                        FilterPlaceholder = Shared.Localization.Messages.Criteria_Placeholder_FilterBy_Tags;
                        _homeSubTiles.Clear();
                        _homeSubTiles.AddRange(_tagCache.Select(t => new HomeSubTile(t.Name, Shared.Models.HomeTileType.Tags, t)));
                        break;
                }
                // Runs even when no case matched. A null homeTile throws at the switch above, and
                // the catch reports it instead of letting it crash the caller.
                HeaderImageSource = homeTile.IconName;
                ClearEnterComplete();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                AddMessage(Shared.Localization.Notifications.Message_Error_Planned);
            }
        }
        #endregion
    }
}
