using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Accounts.Shared.Models.Authorization;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Models;
// using TELBEZO.Hive.Cms.App; -- the other product's namespace; here App is the application class
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Revit.FamilyPreviewGeneratorData;
using TELBEZO.Revit.PreviewGenerator;
using TELBEZO.Util.AsyncTools;
using TELBEZO.Util.WindowTools;
using TELBEZO.Hive.Cms.SharedProps.Acad.Controls;

namespace TELBEZO.Hive.Cms.ViewModels {
    /// <summary>
    /// View model used on the content search page.
    /// </summary>
    public partial class SearchContentViewModel : ViewModelBase, ISearchContentViewModel {
        //IMPORTANT: Any new properties need to be added to the ISearchContentViewModel.

        #region PRIVATE FIELDS

#if SEARCH_OTHER_PRODUCT // Not built: the other product's loaded-status highlighting.
        private Dictionary<string, List<ContentLoadedStatusItem>> _contentLoadedStatus;
#endif
        private Guid? _savedSearchId;
        private Guid _searchPageId;
        private Guid _searchId;
        private readonly IAccountsClient _accountsClient;
        private readonly IContentOpener _contentOpener;
        private readonly IHiveCmsClient _hiveCmsClient;
        private readonly IDesignApplicationScanner _designApplicationScanner;
        private readonly IContentFileProvider _contentFileProvider;
        private readonly ISavedSearchCache _savedSearchCache;
        private readonly ILibraryCache _libraryCache;
        private readonly ITagCache _myTagCache;
        private readonly IEnterContentNameViewModel _enterContentNameViewModel;
        private ITagCache _organizationTagCache;
        private ViewLayout _activeViewLayout;
        private int _appliedFilterCount;
        private string _appliedFilterLabel;
        private bool _canLoadMoreContent = true;
        private bool _canMarkAsFavorite = true;
        private bool _canRemoveFromFavorite = true;
        private bool _canReloadContent = true;
        private bool _contentFoundOnInitialSearch;
        private int _currentPage;
        private bool _isMultipleItemsSelected;
        private bool _isNewSearch = true;
        private bool _isSearchPerformedAtLeastOne;
        private bool _isSingleItemSelected;
        private int _previewImageSize;
        private int _libraryImageSize;
        private bool _loadingSearchContent;
        private bool _updateSelectionContentInProgress;
        private readonly string _globalImageUri;
        private bool _autoFilterVersionByCurrentDesignApplication = true;
        private bool _autoUpdateSearchByDesignApplication = true;
        private bool _isTableView = true;
        private double _searchBodyHeight;
        private double _searchTableHeight;
        private long _searchTotal;
        private bool _canOpenContent = true;
        private readonly ContentDetailsViewModel _contentDetailsViewModel;
        private readonly ObservableRangeCollection<ContentItem> _contentItems;
        private readonly ObservableRangeCollection<SearchSuggestionItem> _contentSuggestions;
        private readonly ICommand _deleteContentsCommand;
        private readonly IDesignApplicationManager _designApplicationManager;
        private readonly IFilterContentViewModel _filterContentViewModel;
        private int _previewImageSizeOnMouseHover;
        private bool _isSingleAcadItemSelected;
        private bool _canRevertPreviewImage = true;
        private bool _canManageTags = true;
        private readonly ICommand _loadMoreContentCommand;
        private readonly ICommand _markAsFavoriteCommand;
        private readonly ICommand _removeFavoriteCommand;
        private readonly ICommand _assignLibrariesCommand;
        private readonly ICommand _removeLibrariesCommand;
        private readonly ICommand _assignTagsCommand;
        private readonly ICommand _removeTagsCommand;
        private readonly ICommand _assignPreviewImageCommand;
        private readonly ICommand _revertPreviewImageCommand;
        private readonly ICommand _changeViewLayoutCommand;
        private readonly ICommand _showContentDetailsPaneCommand;
        private readonly ICommand _openContentCommand;
        private readonly ICommand _loadContentsCommand;
        private readonly ICommand _reloadContentsCommand;
        private readonly ICommand _downloadContentCommand;
        private readonly ICommand _refreshDesignAppCommand;
        private readonly ICommand _renameAcadBlockContentCommand;
        private readonly ICommand _colorOverlayRevitContentCommand;

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets the active view layout.
        /// </summary>
        public ViewLayout ActiveViewLayout {
            get { return _activeViewLayout; }
            set { _activeViewLayout = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets a value indicating wether to apply the current design application to the version filter.
        /// </summary>
        public bool AutoFilterVersionByCurrentDesignApplication {
            get { return _autoFilterVersionByCurrentDesignApplication; }
            set { _autoFilterVersionByCurrentDesignApplication = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically call <see cref="ISearchContentViewModel.SearchContentAsync"/> when the design application changes.
        /// </summary>
        public bool AutoUpdateSearchByDesignApplication {
            get { return _autoUpdateSearchByDesignApplication; }
            set { _autoUpdateSearchByDesignApplication = value; }
        }

        /// <summary>
        /// Flag for initially showing table or image view
        /// </summary>
        public bool IsTableView {
            get { return _isTableView; }
            set { _isTableView = value; }
        }

        /// <summary>
        /// Body height value saved into Search Content Track model to restore initial hight in next load
        /// </summary>
        public double SearchBodyHeight {
            get { return _searchBodyHeight; }
            set { _searchBodyHeight = value; }
        }
        public double SearchTableHeight {
            get { return _searchTableHeight; }
            set { _searchTableHeight = value; }
        }

        /// <summary>
        /// Gets or sets the number of filters that have been applied.
        /// </summary>
        public int AppliedFilterCount {
            get { return _appliedFilterCount; }
            set { _appliedFilterCount = value; }
        }

        /// <summary>
        /// Gets or sets the label information for the current number of filters applied.
        /// </summary>
        public string AppliedFilterLabel {
            get { return _appliedFilterLabel; }
            set { _appliedFilterLabel = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether more content can be loaded.
        /// </summary>
        public bool CanLoadMoreContent {
            get { return _canLoadMoreContent; }
            set { _canLoadMoreContent = value; }
        }

        /// <summary>
        /// Gets or sets the total number of matches on the server.
        /// </summary>
        /// <remarks>Not necessarily the same as the number of items loaded.</remarks>
        public long SearchTotal {
            get { return _searchTotal; }
            set { _searchTotal = value; }
        }

#if SEARCH_OTHER_PRODUCT // Not built: the data-card grid height of the other product (SearchManager, _searchContentTrack).
        /// <summary>
        /// Force Page-Grid of Search-Content to calculate and re-format preview grid if needed.
        /// </summary>
        public void CalculateSearchHeight() {
            var heightToFix = this.IsTableView ? this.SearchTableHeight : this.SearchBodyHeight;
            // The height is written with the invariant culture so the tracked value always uses a
            // dot separator. For example, 412.56 becomes "412.6", whatever the user's locale.
            this._searchContentTrack.SearchBodyHeight = heightToFix.ToString("#####.#", System.Globalization.CultureInfo.InvariantCulture);

            int ds1PageHeight, ds4PageHeight;
            // The cast truncates rather than rounds, so 412.9 is passed as 412. The table height
            // is used in table view and the body height otherwise.
            this.SearchManager.CalculateDataCards((int)heightToFix,
                85, 70, 1, this.ImageSize, 
                out ds1PageHeight, out ds4PageHeight);

            this.ResultDataCards1PageSize = ds1PageHeight;
            this.ResultDataCards4PageSize = ds4PageHeight;
        }
#endif

        /// <summary>
        /// Gets or sets the current page we are on.
        /// </summary>
        public int CurrentPage {
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the add to favorites command can execute.
        /// </summary>
        public bool CanMarkAsFavorite {
            get { return _canMarkAsFavorite; }
            set { _canMarkAsFavorite = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the remove from favorites command can execute.
        /// </summary>
        public bool CanRemoveFromFavorite {
            get { return _canRemoveFromFavorite; }
            set { _canRemoveFromFavorite = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reload content command can execute.
        /// </summary>
        public bool CanReloadContent {
            get { return _canReloadContent; }
            set { _canReloadContent = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the open content command can execute.
        /// </summary>
        public bool CanOpenContent {
            get { return _canOpenContent; }
            set { _canOpenContent = value; }
        }

        /// <summary>
        /// Gets the content details view model.
        /// </summary>
        public ContentDetailsViewModel ContentDetailsViewModel => _contentDetailsViewModel;

        /// <summary>
        /// Gets or sets a value indicating whether the initial search found content.
        /// </summary>
        public bool ContentFoundOnInitialSearch {
            get { return _contentFoundOnInitialSearch; }
            set { _contentFoundOnInitialSearch = value; }
        }

        /// <summary>
        /// Gets the content items.
        /// </summary>
        public ObservableRangeCollection<ContentItem> ContentItems {
            get { return _contentItems; }
        }

        /// <summary>
        /// Gets the list of content search suggestions
        /// </summary>
        public ObservableRangeCollection<SearchSuggestionItem> ContentSuggestions {
            get { return _contentSuggestions; }
        }

        /// <summary>
        /// Gets the delete contents command.
        /// </summary>
        public ICommand DeleteContentsCommand => _deleteContentsCommand;

        /// <summary>
        /// Gets the design application manager.
        /// </summary>
        public IDesignApplicationManager DesignApplicationManager => _designApplicationManager;

        /// <summary>
        /// Gets the filter content view model.
        /// </summary>
        public IFilterContentViewModel FilterContentViewModel => _filterContentViewModel;

        /// <summary>
        /// Gets or sets a value indicating whether content was found.
        /// </summary>
        /// <remarks>This value would normally indicate new content was loaded, but could be false in the event that no *new* content was loaded.
        /// e.g. If the user pressed the LoadMore content button but there was no more content to load. This value would still equal false in such a case.</remarks>
        public bool IsNewSearch {
            get { return _isNewSearch; }
            set { _isNewSearch = value; }
        }

        /// <summary>
        /// Gets or sets the image size value.
        /// </summary>
        public int PreviewImageSize {
            get { return _previewImageSize; }
            set {
                // Work runs only on a real change, so setting the same size again does not rewrite
                // the app settings or recompute the grid.
                if (value != _previewImageSize) {
                    _previewImageSize = value;
                    // The image size properties are refreshed before the settings are saved and
                    // the card rows recomputed, so both of those see the new size.
#if SEARCH_OTHER_PRODUCT // Not built: the other product's image-size settings and data-card grid.
                    UpdateImageSizeProperties(); //NOTE: Keep this code so the SearchResultItems are updated properly.
                    UpdateAppSettings();
                    CalculateSearchHeight(); //Recalculate preview rows to fit screen
#endif
                }

            }
        }

        /// <summary>
        /// Gets or sets the Library image size.
        /// </summary>
        public int LibraryImageSize {
            get { return _libraryImageSize; }
            set { _libraryImageSize = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the preview image should be enlarged on hover.
        /// </summary>
        public bool EnlargePreviewOnMouseHover { get; set; } = true;

        /// <summary>
        /// Gets or sets the preview image size used on hover.
        /// </summary>
        public int PreviewImageSizeOnMouseHover {
            get { return _previewImageSizeOnMouseHover; }
            set {
                // Same change guard as PreviewImageSize, but the grid height is not recomputed
                // here, because the hover size does not change row layout.
                if (value != _previewImageSizeOnMouseHover) {
                    _previewImageSizeOnMouseHover = value;
#if SEARCH_OTHER_PRODUCT // Not built: the other product's image-size settings.
                    UpdateImageSizeProperties(); //NOTE: Keep this code so the SearchResultItems are updated properly.
                    UpdateAppSettings();
#endif
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple content items are selected.
        ///</summary>
        public bool IsMultipleItemsSelected {
            get { return _isMultipleItemsSelected; }
            set { _isMultipleItemsSelected = value; }
        }

        /// <summary>
        /// Get or sets value which indicates if the search was performed at least once
        /// </summary>
        public bool IsSearchPerformedAtLeastOne {
            get { return _isSearchPerformedAtLeastOne; }
            set { _isSearchPerformedAtLeastOne = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a single content item is selected.
        /// </summary>
        public bool IsSingleItemSelected {
            get { return _isSingleItemSelected; }
            set { _isSingleItemSelected = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a full block content item is selected.
        /// </summary>
        public bool IsSingleAcadItemSelected {
            get { return _isSingleAcadItemSelected; }
            set { _isSingleAcadItemSelected = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether reverting the preview image is supported based on filters applied.
        /// </summary>
        public bool CanRevertPreviewImage {
            get { return _canRevertPreviewImage; }
            set { _canRevertPreviewImage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can manage content tags. (Tags include Libraries)
        /// </summary>
        public bool CanManageTags {
            get { return _canManageTags; }
            set { _canManageTags = value; }
        }

        /// <summary>
        /// Gets the load more content command.
        /// </summary>
        public ICommand LoadMoreContentCommand => _loadMoreContentCommand;

        /// <summary>
        /// Gets the mark as favorite command.
        /// </summary>
        public ICommand MarkAsFavoriteCommand => _markAsFavoriteCommand;

        /// <summary>
        /// Gets the remove as favorite command.
        /// </summary>
        public ICommand RemoveFavoriteCommand => _removeFavoriteCommand;

        /// <summary>
        /// Gets the assign libraries command.
        /// </summary>
        public ICommand AssignLibrariesCommand => _assignLibrariesCommand;

        /// <summary>
        /// Gets the remove libraries command.
        /// </summary>
        public ICommand RemoveLibrariesCommand => _removeLibrariesCommand;

        /// <summary>
        /// Gets the assign tags command.
        /// </summary>
        public ICommand AssignTagsCommand => _assignTagsCommand;

        /// <summary>
        /// Gets the remove tags command.
        /// </summary>
        public ICommand RemoveTagsCommand => _removeTagsCommand;

        /// <summary>
        /// Gets the command used to assign a content preview image.
        /// </summary>
        public ICommand AssignPreviewImageCommand => _assignPreviewImageCommand;

        /// <summary>
        /// Gets the command used to revert to the original preview image.
        /// </summary>
        public ICommand RevertPreviewImageCommand => _revertPreviewImageCommand;

        /// <summary>
        /// Gets the change view layout command.
        /// </summary>
        public ICommand ChangeViewLayoutCommand => _changeViewLayoutCommand;

        /// <summary>
        /// Gets the selected content item.
        /// </summary>
        public ContentItem SelectedContentItem => IsSingleItemSelected ? _selectedContentItems[0] : null;

        /// <summary>
        /// Gets the selected content.
        /// </summary>
        public Content SelectedContent => SelectedContentItem?.Data;

        /// <summary>
        /// Gets the selected content items.
        /// </summary>
        public IEnumerable<ContentItem> SelectedContentItems => _selectedContentItems;

        /// <summary>
        /// Gets the selected contents.
        /// </summary>
        public IEnumerable<Content> SelectedContents => _selectedContentItems.Select(item => item.Data);

        /// <summary>
        /// Gets the show content details pane command.
        /// </summary>
        public ICommand ShowContentDetailsPaneCommand => _showContentDetailsPaneCommand;

        /// <summary>
        /// Gets the open content command.
        /// </summary>
        public ICommand OpenContentCommand => _openContentCommand;

        /// <summary>
        /// Gets the load contents command.
        /// </summary>
        public ICommand LoadContentsCommand => _loadContentsCommand;

        /// <summary>
        /// Gets the reload contents command.
        /// </summary>
        public ICommand ReloadContentsCommand => _reloadContentsCommand;

        /// <summary>
        /// Gets the download content binaries command.
        /// </summary>
        public ICommand DownloadContentCommand => _downloadContentCommand;

        /// <summary>
        /// Gets the refresh design application command.
        /// </summary>
        public ICommand RefreshDesignAppCommand => _refreshDesignAppCommand;

        /// <summary>
        /// Gets the rename Acad block content command.
        /// </summary>
        public ICommand RenameAcadBlockContentCommand => _renameAcadBlockContentCommand;

        /// <summary>
        /// Gets the color overlay Revit content command.
        /// </summary>
        public ICommand ColorOverlayRevitContentCommand => _colorOverlayRevitContentCommand;

#if SEARCH_OTHER_PRODUCT // Not built: the colour overlay of Revit previews, the loaded-status highlighting, the hover preview size, the download and the block rename of the other product's OFC content (OFCContent, SearchManager, ModalPopupWindowManager, ApplicationManager, Header are not in this product). The download of the chosen contents' files is DownloadContentsAsync (SearchContentViewModel.Search.cs, through the content file provider).
        /// <summary>
        /// Color Overlay Revit Contents - (2010 and 2011 preview images)
        /// </summary>
        private async void ColorOverlayRevitContent() {
            // Runs only for a single OFC item and only when no other load is in progress. Of the
            // selection, only Family and DetailItem contents are recoloured, so any other type
            // yields an empty array.
            if (IsSingleItemSelected && SelectedContent is OFCContent && !this._loadingSearchContent) {
                //Get the selected contents.
                var selectedContents = this.SelectedContents.Where(x => x.ContentType == ContentTypes.Family || x.ContentType == ContentTypes.DetailItem).ToArray();
                try {
                    // The loading flag is set before the busy indicator so the tag and library
                    // commands refuse to run during the recolour. The finally block clears both
                    // even if applying the colours throws.
                    this._loadingSearchContent = true;
                    UserInterfaceTools.ShowBusyIndicator("Applying design application changes...");
                    var result = await this.ApplyApplicationColors(selectedContents);

                    // The contents are reloaded before the result dialog opens, so the grid
                    // already shows the recoloured previews while the modal is up.
                    await LoadContentsAsync(selectedContents, true); //Reload the contents.

                    var resultCounts = this.ApplyApplicationColorResultCounts(result);
                    ModalPopupWindowManager.ShowModalDialogWindow("Apply Application Color Results",
                                                          new ApplyApplicationColorToContentResultsViewModel(resultCounts),
                                                          new ApplyApplicationColorToContentResultsView(),
                                                          sizeToContent: true);
                }
                finally {
                    this._loadingSearchContent = false;
                    UserInterfaceTools.HideBusyIndicator();
                }
            }
        }

        /// <summary>
        /// Create Content Loaded Status Entry if needed
        /// </summary>
        private async Task<string> CreateContentLoadedStatusEntryIfNeeded() {
            // An empty path is returned when loaded-status tracking is off.
            // HighlightContentItemsLoadedStatus then finds no matching key and does nothing.
            var path = "";
            var searchManager = ApplicationManager.Instance.SearchManager;
            var contentPath = this._contentFileProvider.ContentPath;
            if (searchManager.IncludeContentLoadedStatus) {
                var applicationType = await this._designApplicationScanner.GetCurrentDesignApplicationTypeAsync();
                path = System.IO.Path.Combine(contentPath, applicationType.ToString());
                // The status for a path is populated on first use. After that it is repopulated
                // only when some entries are marked "Selected", so the dictionary picks up the
                // current highlight changes.
                if (!this._contentLoadedStatus.ContainsKey(path)) {
                    await ApplicationManager.Instance.PopulateContentsStateAsync(path, this._contentLoadedStatus);
                }
                else {
                    var selItems = searchManager.GetContentLoadedListItem(this._contentLoadedStatus[path], "Selected");
                    if (selItems.Count > 0) {
                        await ApplicationManager.Instance.PopulateContentsStateAsync(path, this._contentLoadedStatus); //Present current highlighted changes into dictionary
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Highlight Content Loaded Status Items
        /// </summary>
        private async Task HighlightContentItemsLoadedStatus(string path) {
            var searchManager = ApplicationManager.Instance.SearchManager;
            if (searchManager.IncludeContentLoadedStatus) {
                // The status is keyed by content path plus the current design application type, so
                // switching the application reads a separate entry.
                if (this._contentLoadedStatus.Count > 0 && this._contentLoadedStatus.ContainsKey(path)) {
                    var settings = ApplicationManager.Instance.AppSettings;

                    //Highlight current items into dictionary of content state
                    ApplicationManager.Instance.SearchManager.HighlightContentStateInDictionary(this._contentLoadedStatus[path], this.ContentItems);

                    //Add highlight to each item added to list
                    foreach (var item in this.ContentItems) {
                        // Only items with a local file receive a loaded state. Items not yet
                        // downloaded keep whatever state they had.
                        if (File.Exists(item.FilePath)) {
                            item.State = searchManager.GetContentLoadedStatus(this._contentLoadedStatus[path], settings.OpenedColor, settings.UpdatedColor, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to remove the highlight state in the grid
        /// </summary>
        private async Task UnHighlightContentsAsync() {
            // With no contents there is nothing to unhighlight, so the design application lookup
            // is skipped.
            if (this.Contents.Count > 0) {
                var applicationType = await this._designApplicationScanner.GetCurrentDesignApplicationTypeAsync();
                var contentPath = this._contentFileProvider.ContentPath;
                var path = System.IO.Path.Combine(contentPath, applicationType.ToString());
                if (this._contentLoadedStatus.Count > 0 && this._contentLoadedStatus.ContainsKey(path)) {
                    var searchManager = ApplicationManager.Instance.SearchManager;
                    searchManager.UnHighlightContentsInGrid(this.Contents, this._contentLoadedStatus[path]);
                }
            }
        }

        /// <summary>
        /// Calculates the preview image size to use when hovering over a preview image.
        /// </summary>
        private void UpdatePreviewImageSizeOnMouseHover() {
            // When the preview is already at the hover default, the hover size is left unchanged.
            // Only the default preview size gets a computed enlargement; every other size falls
            // back to DefaultPreviewImageSizeOnMouseHover.
            if (PreviewImageSize != AppSettings.DefaultPreviewImageSizeOnMouseHover) { //We dont want to enlarge the preview if its already at the default size.
                switch (PreviewImageSize) {
                    case AppSettings.DefaultPreviewImageSize:
                        var maxPreviewSize = AppSettings.MaximumPreviewImageSize;
                        // Worked example: if DefaultPreviewImageSize were 150 and
                        // MaximumPreviewImageSize 200, the start value is 220. The loop then
                        // lowers it by 20 to 200, which is within range. The result is never above
                        // the maximum, but it can sit up to 19 below it.
                        var newPreviewSizeOnMouseHover = PreviewImageSize + 70; //Go up at least 1 size for each time this option is clicked.
                        // This loop only runs when the default size plus 70 passes the maximum.
                        // Otherwise the hover size is the default size plus 70.
                        while (newPreviewSizeOnMouseHover > maxPreviewSize) { //The max preview size allowed is 200. So don't allow a size > max.
                            newPreviewSizeOnMouseHover -= 20; //Keep lowering the size preview size by 20. Until we come back within range.
                        }

                        PreviewImageSizeOnMouseHover = newPreviewSizeOnMouseHover;
                        break;
                    default:
                        PreviewImageSizeOnMouseHover = AppSettings.DefaultPreviewImageSizeOnMouseHover;
                        break;
                }
            }
        }

        /// <summary>
        /// Indicates whether content can be downloaded.
        /// </summary>
        /// <remarks>Content can be updated if the file does not exist locally then it would be downloading for the first time or if the <see cref="OFCContent.UpdateDate"/> is newer that the existing/local file date in which case we can update/download the contents.</remarks>
        private bool CanDownloadContent() {
            var contentItem = SelectedContentItem;
            var item = SelectedContent as OFCContent;
            if (item != null) {
                // This updates IsDownloaded as a side effect. The return value depends only on
                // whether the content is Active, not on whether the file exists.
                var file = new FileInfo(contentItem.FilePath);
                contentItem.IsDownloaded = file.Exists;
                return item.ContentState == ContentState.Active;
            }

            return false;
        }

        /// <summary>
        /// Downloads the content if able to.
        /// </summary>
        private async void DownloadContent() {
            if (SelectedContent is OFCContent && IsSingleItemSelected) {
                // The content is cloned before ApplicationId is changed, so the item shown in the
                // grid keeps its own value.
                var selectedContent = (OFCContent)SelectedContent.Clone();

                //Clone the object so that the designapp dependency didnt break when we download a new version of the content.
                var content = await _hiveCmsClient.GetOFCContentByIdAsync(selectedContent.Id);
                var contents = new List<Content> { content };
                selectedContent.ApplicationId = await _designApplicationManager.GetCurrentDesignApplicationIdForContentAsync(selectedContent, contents);

                // If versionId is empty, set it to parent versionId(set to empty for download all versions)
                if (selectedContent.ApplicationId == Guid.Empty && Header.Instance.CurrentDesignApplication != "Misc")
                    selectedContent.ApplicationId = Header.Instance.CurrentDesignApplicationId;

                //Have the selected content passed directly into the IView
                await LoadContentsAsync(new[] { selectedContent }, true);
                return;
            }

            // Multiple selections, and single selections that are not OFC content, take this path.
            // Only the OFC items among them are downloaded.
            if (SelectedContents.Any() && (!IsSingleItemSelected || !(SelectedContent is OFCContent))) {
                //Then they are downloading multiple items
                //Clone the object so that the designapp dependency didnt break when we download a new version of the content.
                var selectedContents = SelectedContents.Where(x => x is OFCContent).Cast<OFCContent>().ToList();
                for (var i = 0; i < selectedContents.Count; i++) {
                    var selectedContent = selectedContents[i];

                    //Clone the content so the dependency doesnt break when the hive is updated.
                    selectedContent = (OFCContent)selectedContent.Clone();
                    // The clone replaces the list entry, so the list passed to LoadContentsAsync
                    // holds the modified copies.
                    selectedContents[i] = selectedContent;

                    var content = await _hiveCmsClient.GetOFCContentByIdAsync(selectedContent.Id);
                    var contents = new List<Content> { content };
                    // Do not detect application for parent folder in model content
                    if (selectedContent.ContentType == ContentTypes.Model && selectedContent.FilePath.Contains(".flf"))
                        selectedContent.ApplicationId = Guid.Empty;               
                    else
                        selectedContent.ApplicationId = await _designApplicationManager.GetCurrentDesignApplicationIdForContentAsync(selectedContent, contents);

                    // If versionId is empty, set it to parent versionId (set to empty for download all versions)
                    if (selectedContent.ApplicationId == Guid.Empty && Header.Instance.CurrentDesignApplication != "Misc")
                        selectedContent.ApplicationId = Header.Instance.CurrentDesignApplicationId;
                }

                await LoadContentsAsync(selectedContents, true);
            }
        }

        /// <summary>
        /// Rename the Acad block to new block name method
        /// </summary>
        private async void RenameAcadBlockContent() {
            // Runs only when the single selection is a FullBlock or PrototypicalDetail (see
            // UpdateSelectionAsync) and no load is running. Cancelling the dialog or entering a
            // blank name does nothing.
            if (this.IsSingleAcadItemSelected && this.SelectedContent is OFCContent && !this._loadingSearchContent) {
                //Get the selected contents.
                var selectedContents = this.SelectedContents.Where(x => x.ContentType == ContentTypes.FullBlock || x.ContentType == ContentTypes.DetailItem).ToArray();
                var renameAcadBlockContentViewModel = new RenameAcadBlockContentViewModel(_accountsClient);
                var renameAcadBlockContentView = new RenameAcadBlockContentView() { DataContext = renameAcadBlockContentViewModel };
                var dialogResult = ModalPopupWindowManager.ShowModalDialogWindow("Change Block Name", renameAcadBlockContentViewModel, renameAcadBlockContentView, sizeToContent: true, allowResize: false);
                if (dialogResult == true && !string.IsNullOrWhiteSpace(renameAcadBlockContentViewModel.NewBlockName)) {
                    try {
                        this._loadingSearchContent = true;
                        UserInterfaceTools.ShowBusyIndicator($"Renaming Block to {renameAcadBlockContentViewModel.NewBlockName}...");
                        // With presets (FileType 0), the preview images are copied into the binary
                        // before the save. The AutoCAD block previews are then copied after the
                        // save, so they reflect the renamed block.
                        if (renameAcadBlockContentViewModel.FileType == 0)//With Presets
                        {
                            await CopyContentPreviewImagesToContentBinary(selectedContents);
                        }

                        // The new block name is passed straight to the save. The progress reporter
                        // is created but not observed.
                        var acadBlockContentUpdateSaved = await _contentOpener.SaveApplicationContentsAsync(selectedContents, new Progress<IteratorItem>(), renameAcadBlockContentViewModel.NewBlockName);

                        if (renameAcadBlockContentViewModel.FileType == 0)//With Presets
                        {
                            await CopyAcadBlockContentPreviewImagesToContentBinary(AppSettings.DefaultAcadBlockPreviewsFolder, selectedContents);
                        }

                        await LoadContentsAsync(selectedContents, true); //Reload the contents.
                    }
                    finally {
                        this._loadingSearchContent = false;
                        UserInterfaceTools.HideBusyIndicator();
                    }
                }
            }
        }
#endif

        /// <summary>
        /// Open the selected content.
        /// </summary>
        private async void OpenContent() {
            // The other product cloned its OFC content and resolved its design application version here; this product's
            // content opener resolves the file and the design application (Revit/AutoCAD) of the content itself.
            if (IsSingleItemSelected) {
                try {
                    await this._contentOpener.OpenAsync(SelectedContent, false, false, _searchPageId);
                }
                catch (Exception ex) {
                    ExceptionHandler?.Handle(ex, "opening the content");
                }
            }
        }

#if SEARCH_OTHER_PRODUCT // Not built: the design application refresh and the viewport-snapshot preview image of the other product (Header, ViewportCaptureManager, MainPage). The revert of the preview image is RevertPreviewImageAsync (SearchContentViewModel.Search.cs, the content client's revert); the assign stays out (no snapshot, and AssignPreviewImageRequest carries no image).
        /// <summary>
        /// Tells IView to refresh the current designapp so all contents are up to date.
        /// </summary>
        private async void RefreshDesignApp() {
            var designAppName = _designApplicationManager.GetDesignApplicationName();
            var designAppTypeId = _designApplicationManager.GetDesignApplicationId();
            // An empty application ID sends null to StartDesignAppUpdate instead of querying the
            // server.
            var designApp = designAppTypeId != Guid.Empty
                                ? await _hiveCmsClient.GetApplicationAsync(designAppTypeId)
                                : null; //NOTE: To this day the misc app had no version id... So it could actually break if the design app = misc for whatever reason.
            _designApplicationManager.StartDesignAppUpdate(designApp);
        }

        /// <summary>
        /// Assigns the content preview image.
        /// </summary>
        private async void AssignPreviewImage() {
            var previewImagePath = default(string);
            try {
                if (this.IsSingleItemSelected && this.SelectedContent is OFCContent) {
                    //Create a temp path to create the snapshot image and then delete it when done using it.
                    previewImagePath = Path.Combine(AppSettings.DefaultPreviewFolder, Guid.NewGuid().ToString() + AppSettings.DefaultPreviewFileExt);

                    //Create the snapshot image based on the active viewport window.
                    var successfullyCreated = ViewportCaptureManager.SaveImageFromVisual(previewImagePath, MainPage.Instance);
                    if (successfullyCreated) {
                        //Get the selected contents.
                        var selectedContents = this.SelectedContents.OfType<OFCContent>().ToArray();
                        // The contents are reloaded before the image is assigned, so the
                        // assignment works on current data. They are reloaded again only on
                        // success.
                        await LoadContentsAsync(selectedContents, true); //Reload the content.
                        var result = await this.AssignContentsPreviewImage(selectedContents, new Uri(previewImagePath));

                        if (result.Success) {
                            await LoadContentsAsync(selectedContents, true); //Reload the content.
                        }
                        else { //Notify the user something went wrong.
                            // On failure, the log file path of each result is listed, one per
                            // line.
                            ModalPopupWindowManager.ShowModalDialogWindow("Error", new ErrorViewModel($"Unable to set the following content's preview image :{Environment.NewLine}{string.Join(Environment.NewLine, result.Result.Select(x => x.LogFilePath))}"), new ErrorView());
                        }
                    }
                }
            }
            finally {
                if (previewImagePath != null && File.Exists(previewImagePath)) { //Cleanup preview image as we are done using it.
                    try {
                        File.Delete(previewImagePath);
                    }
                    catch (Exception ex) {
                        this._logger.Warning(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the updating preview image.
        /// </summary>
        /// <returns>Returns the updated preview image.</returns>
        /// <exception cref="InvalidCastException">Thrown when the dialog view's DataContext is not a <see cref="ViewModelBase"/>.</exception>
        private string GetUpdatingPreviewImage() {
            return ((ViewModelBase)ApplicationManager.Instance.AppModel.Dialogs.GetView().DataContext).GetStringProperty(AppConstants.UpdatingPreviewImageStringKey);
        }

        /// <summary>
        /// Reverts back to the original preview image.
        /// </summary>
        private async void RevertToOriginalPreviewImage() {
            if (this.IsSingleItemSelected && this.SelectedContent is OFCContent) {
                //Get the selected contents.
                var selectedContents = this.SelectedContents.OfType<OFCContent>().ToArray();
                // As in AssignPreviewImage, the contents are reloaded before and after the revert.
                // The revert result is not checked, so the second reload runs either way.
                await LoadContentsAsync(selectedContents, true); //Reload the content.
                var revertResult = await this.ApplyApplicationDefaultPreviewImage(selectedContents);
                //Reload the content.
                await LoadContentsAsync(selectedContents, true);
            }
        }
#endif

        /// <summary>
        /// Assigns the current Library so they are easier to find in the search results page.
        /// </summary>
        private async void AssignLibraries() {
            if (!this._loadingSearchContent) {
                this._loadingSearchContent = true;
                try {
                    // The libraries are the ones checked in the filter pane's library picker (the other product took its library
                    // filter bucket; its library-as-content branch is not in this product).
                    foreach (var content in SelectedContents.ToList())
                        await Contents.AddLibrariesAsync(content.ContentId, _filterContentViewModel.LibrarySelectorViewModel.CheckedDataItems.Select(library => library.Id).ToList());
                    await SearchContentAsync(); //Reload search from where we last was...
                }
                catch (Exception ex) {
                    ExceptionHandler?.Handle(ex, "assigning the libraries");
                }
                finally {
                    this._loadingSearchContent = false;
                }
            }
        }

        /// <summary>
        /// Removes the Library from the selected contents. This will exclude the library content if selected.
        /// </summary>
        private async void RemoveLibraries() {
            if (!this._loadingSearchContent) {
                this._loadingSearchContent = true;
                try {
                    // The libraries are the ones checked in the filter pane's library picker (the other product took its library
                    // filter bucket; its library-as-content branch is not in this product).
                    foreach (var content in SelectedContents.ToList())
                        await Contents.RemoveLibrariesAsync(content.ContentId, _filterContentViewModel.LibrarySelectorViewModel.CheckedDataItems.Select(library => library.Id).ToList());
                    await SearchContentAsync(); //Reload search from where we last was...
                }
                catch (Exception ex) {
                    ExceptionHandler?.Handle(ex, "removing the libraries");
                }
                finally {
                    this._loadingSearchContent = false;
                }
            }
        }

        /// <summary>
        /// Assigns/attaches the tags to the selected content.
        /// </summary>
        private async void AssignTags() {
            if (!this._loadingSearchContent) {
                this._loadingSearchContent = true;
                try {
                    // The tags are the ones checked in the filter pane's tag picker.
                    foreach (var content in SelectedContents.ToList())
                        await Contents.AddTagsAsync(content.ContentId, _filterContentViewModel.TagSelectorViewModel.CheckedDataItems.Select(t => t.Id).ToList());
                    await SearchContentAsync(); //Reload search from where we last was...
                }
                catch (Exception ex) {
                    ExceptionHandler?.Handle(ex, "assigning the tags");
                }
                finally {
                    this._loadingSearchContent = false;
                }
            }
        }

        /// <summary>
        /// Removes/disassociates the tags from the selected content.
        /// </summary>
        private async void RemoveTags() {
            if (!this._loadingSearchContent) {
                this._loadingSearchContent = true;
                try {
                    // The tags are the ones checked in the filter pane's tag picker.
                    foreach (var content in SelectedContents.ToList())
                        await Contents.RemoveTagsAsync(content.ContentId, _filterContentViewModel.TagSelectorViewModel.CheckedDataItems.Select(t => t.Id).ToList());
                    await SearchContentAsync(); //Reload search from where we last was...
                }
                catch (Exception ex) {
                    ExceptionHandler?.Handle(ex, "removing the tags");
                }
                finally {
                    this._loadingSearchContent = false;
                }
            }
        }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Executes/Re-executes the saved search but this time we are going to include some additional content filters (e.g. Including details that are normally masked).
        /// </summary>
        /// <param name="savedSearch">Saved Search metadata</param>
        public async Task ExecuteSavedSearchAsync(SavedSearch savedSearch) {
            // The saved search ID is kept so SearchContentAsync can restore this search's column
            // order.
            this._savedSearchId = savedSearch.SavedSearchId;
            //Make sure we zero out where we are currently at in the paging so we get some new results in return.
            this._currentPage = 0;
            // Applying the saved search to the filters (ApplySavedSearchToFilters) is the other product's filter framework,
            // not built; the search runs with the filters set in the pane.
            await SearchContentAsync();
        }

        /// <summary>
        /// Initializes the view model when its brought up.
        /// </summary>
        public override async Task InitializeViewModelAsync() {
            //Call the base InitializeViewModelAsync so the filters can be built.
            await _filterContentViewModel.InitializeViewModelAsync();
            // The other product's saved-search caches, page layouts (Header.Instance.ActivePage), access tracking and
            // data cards are not in this product.
        }

        //IMPORTANT: Any new properties need to be added to the ISearchContentViewModel.
        #endregion

        #region PRIVATE METHODS

#if SEARCH_OTHER_PRODUCT // Not built: the version filters of the other product's design applications (Acad20xx/Revit20xx/Inventor20xx DesignAppFilter).
        /// <summary>
        /// Sets the version filter based on the current design app.
        /// </summary>
        private void SetVersionFilterByDesignApplication() {
            var designApplicationName = Header.Instance.CurrentDesignApplication;
            // For the Misc application, only the Misc child filter is selected and the method
            // returns. The AutoCAD parent filter is left untouched.
            if (String.Equals(designApplicationName, AppConstants.MiscDesignApplicationName, StringComparison.OrdinalIgnoreCase)) {
                this.FilterContentViewModel.MiscDesignAppFilter.ParentFilter.Children.First(x => x.Label.Equals(AppConstants.MiscDesignApplicationName)).IsSelected = true;
                return;
            }

            // For every other application, including the Revit and Inventor versions, the AutoCAD
            // parent filter and the AutoCAD filter are selected first. A name matching none of the
            // versions below leaves only these two selected.
            this.FilterContentViewModel.AutoCadDesignAppFilter.ParentFilter.IsSelected = true;
            this.FilterContentViewModel.AutoCadDesignAppFilter.IsSelected = true;
            if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2008.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2008DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2010.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2010DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2011.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2011DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2012.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2012DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2013.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2013DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2014.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2014DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2015.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2015DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2016.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2016DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2017.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2017DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2018.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2018DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2019.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2019DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2020.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2020DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2021.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2021DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2022.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2022DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2023.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2023DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2024.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2024DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Acad2025.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Acad2025DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.RevitR10.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.RevitR10DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2010.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2010DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2011.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2011DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2012.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2012DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2013.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2013DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2014.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2014DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2015.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2015DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2016.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2016DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2017.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2017DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2018.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2018DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2019.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2019DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2020.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2020DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2021.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2021DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2022.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2022DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2023.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2023DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2024.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2024DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Revit2025.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Revit2025DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2010.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2010DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2011.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2011DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2012.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2012DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2013.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2013DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2014.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2014DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2015.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2015DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2016.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2016DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2017.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2017DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2018.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2018DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2019.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2019DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2020.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2020DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2021.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2021DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2022.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2022DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2023.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2023DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2024.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2024DesignAppFilter.IsSelected = true;
            else if (String.Equals(designApplicationName, DesignApplicationTypes.Inventor2025.ToString(), StringComparison.OrdinalIgnoreCase))
                this.FilterContentViewModel.Inventor2025DesignAppFilter.IsSelected = true;
        }
#endif

        /// <summary>
        /// Saves the current search to the Hive so it could be referenced in the future.
        /// </summary>
        public void SaveSearch() {
#if SEARCH_OTHER_PRODUCT // Not built: the other product's saved-search cache (download page position); saving a search is SaveSearchViewModel's.
            // If the current search ID has no saved search, nothing is saved.
            var existingSavedSearch = this.SavedSearchCache.GetSavedSearch(this.SearchId);
            if (existingSavedSearch != null) {
                existingSavedSearch.OrderSearchResultsDescending = this._filterContentViewModel.OrderSearchResultsDescending;
                existingSavedSearch.CurrentImageResultsByPageIndex = this._filterContentViewModel.CurrentImageResultsByPageIndex;
                // The sort order and page index are copied before the download position is
                // updated.
                existingSavedSearch.UpdateDownloadPagePosition();
            }
#endif
        }

        /// <summary>
        /// Asynchronously runs the saved search which will query the filters applied and map the search results to their corresponding view models.
        /// </summary>
        /// <remarks>
        /// This method can be called by itself, or via the event created via the <see cref="ISearchContentViewModel.WireUpFilters "/> method.
        /// </remarks>
        public async Task SearchContentAsync() {
            //Set the search has peformed flag so that load more content can be re-selected
            IsSearchPerformedAtLeastOne = true;

            // The first page of the search text of the search bar, narrowed by the filters of the filter pane (the other
            // product's CollapseSearchBody/ExecuteSearchAndLoadViewModel/search columns are its own framework).
            var contents = await SearchPageAsync(0, true);
            this.ContentFoundOnInitialSearch = contents.Count > 0;

            this._currentPage = 0; //Always reset to page 0 for new searches.
        }

        /// <summary>
        /// Method used to assign the selected items from IView.SearchView to SearchContentViewModel.
        /// </summary>
        public async Task UpdateSelectionAsync(IReadOnlyCollection<ContentItem> selectedContentItems) {
            try {
                this._updateSelectionContentInProgress = true;

                // With an empty selection, both the multiple and single flags are false.
                this.IsMultipleItemsSelected = selectedContentItems.Count > 1;
                this._selectedContentItems.Clear();
                this._selectedContentItems.AddRange(selectedContentItems);

                this.IsSingleItemSelected = this._selectedContentItems.Count == 1;

                // The details pane shows the selected content (the other product's block/preview states are left out).
                await this._contentDetailsViewModel.SetSelectedContentIdsAsync(this._selectedContentItems.Select(item => item.Data.ContentId).ToList());
            }
            catch (Exception ex) {
                ExceptionHandler?.Log(ex, "updating the selected content");
            }
            finally {
                _updateSelectionContentInProgress = false;
            }
        }

        /// <summary>
        /// Method used to update the context menu items.
        /// </summary>
        public void UpdateContextMenu() {
#if SEARCH_OTHER_PRODUCT // Not built: the other product's ancestor selection (IDesignApplicationScanner.IsAncestorSelected).
            // CanExecuteChanged is raised only when the ancestor state actually changes, to avoid
            // needless command requery.
            if (this._isAncestorSelected != this._designApplicationScanner.IsAncestorSelected) {
                this._isAncestorSelected = this._designApplicationScanner.IsAncestorSelected;
                this.NotifyLoadingSearchContentCompleteCommand.RaiseCanExecuteChanged();
            }
#endif
        }

        #endregion

        #region PRIVATE METHODS

#if SEARCH_OTHER_PRODUCT // Not built: the other product's paging through data cards, reload and click tracking (ApplicationManager, SearchResultItems, ClickedContentDetailsEvent). This product's paging and reload are LoadNextPageAsync and SearchContentAsync over the content client's paged search (SearchContentViewModel.Search.cs).
        /// <summary>
        /// Loads more contents onto the end of the list and navigate to the next page.
        /// </summary>
        private async void LoadContents() {
            // Both flags block re-entry. A load cannot start while a selection update or another
            // load is running, because these async void handlers can be fired again by the UI
            // before the first call finishes.
            if (!_updateSelectionContentInProgress && !_loadingSearchContent) {
                try {
                    _loadingSearchContent = true;
                    UserInterfaceTools.ShowBusyIndicator("Loading content...");
                    var firstPage = _filterContentViewModel.SearchResultItems[0];
                    var hasLoadedImage = firstPage.ImageResults.Any(data => data.HasLoaded);
                    // The page size is measured from the first page that has loaded images. If no
                    // image on page 0 has loaded, the second page's images are used.
                    var imageResults = hasLoadedImage ? firstPage.ImageResults : _filterContentViewModel.SearchResultItems[1].ImageResults;
                    if (imageResults.Count > 0) {
                        // Integer division, so a partial page is dropped. For example, 23 results
                        // at 5 per page gives 4 pages. CurrentPage 0 to 3 navigates locally, and
                        // page 4 asks the server for more. The Count > 0 check above keeps the
                        // divisor from being zero.
                        var maxPages = (_filterContentViewModel.ImageResults.Count() / imageResults.Count);
                        var canLoadMoreContent = CurrentPage < maxPages;
                        if (canLoadMoreContent) //CanLoadMoreContent means we can still navigate through our current results.
                            await NavigateToNextContentsPage();
                        else
                            await LoadMoreContentAsync(false);
                    }
                }
                finally {
                    // The flag is reset in finally so that a failed load does not leave every
                    // later load, reload or tag command blocked.
                    _loadingSearchContent = false;
                    UserInterfaceTools.HideBusyIndicator();
                }
            }
        }

        /// <summary>
        /// Reloads the current content on the current search page.
        /// </summary>
        private async void ReloadContents() {
            if (!_updateSelectionContentInProgress && !_loadingSearchContent) {
                // The flag is set before re-authentication, so other loads stay blocked during the
                // sign-in check. It is cleared at the end even when not authorised.
                _loadingSearchContent = true;
                try {
                //Check TimeOut - ExpireDate - reload search  (this will sign back in if token timed out)
                await ApplicationManager.Instance.ReloadSearch();

                //No Loading until Authorized !!!
                if (ApplicationManager.Instance.Authorization != null &&
                    ApplicationManager.Instance.Authorization.IsAuthorized) {
                    try {
                        // Grid updates are paused for the whole reload. The finally block resumes
                        // them even on failure.
                        _filterContentViewModel.PauseGridUpdate = true;

                        //Updates any data whether it be enum data from the DataHandler or file changes made since last loaded content.
                        var updateDataCards = MessageBox.Show("Would you like to update the content information?\r\nWARNING: This process could take a few minutes to finish.", "Update Content Data", MessageBoxButton.YesNo);

                        UserInterfaceTools.ShowBusyIndicator("Updating and re-loading content...");
                        //Reload Filters to show the current filters - when choosing data card from list.
                        await _filterContentViewModel.ReloadFilters();

                        //Re-Search
                        var foundContent = await ExecuteSavedSearchAndSetContents(ContentSearchOperations.SearchAndLoad, true, updateDataCards == MessageBoxResult.Yes);
                        if (foundContent) {
                            //Re-collapse search body after re-search of user selected data card - do not include in LoadFromCollection Constructor as loaded from xml file.
                            _filterContentViewModel.SearchResultItems[0].IsBodyResultsVisible = false;

                            //Need to navigate to first page to account for any added/removed results from the reload/update.
                            await NavigateToPage(0);
                        }
                        else {
                            // The indicator is hidden before the message box so it does not cover
                            // the dialog. The finally block hides it again harmlessly.
                            UserInterfaceTools.HideBusyIndicator();
                            MessageBox.Show("Sorry we couldn't find any content to load.");
                        }
                    }
                    finally {
                        _filterContentViewModel.PauseGridUpdate = false;
                        UserInterfaceTools.HideBusyIndicator();
                    }
                }

                }
                finally {
                //Notify Loading Complete
                _loadingSearchContent = false;
                }
            }
        }

        /// <summary>
        /// Executes the saved search to reload the contents so the details window can be updated as needed.
        /// </summary>
        /// <param name="contents">Contents</param>
        /// <param name="reload">Reload loads the Content Details and executes the SavedSearchParameters along with functionality for certain Content elements</param>
        /// <param name="selectedType">Selected Type</param>
        private async Task LoadContentsAsync(IReadOnlyCollection<Content> contents, bool reload, IntIdName selectedType = null) {
            //Log a search engine event last. Because the previous actions put us a step closer to the navigation affecting event.
            if (contents != null && contents.Count > 0 && selectedType != null) {
                var clickedContentDetails = new ClickedContentDetailsEvent();

                //Search Details tracking last click - track case sensitive search id and navigation to details
                this._eventLogger.Log(clickedContentDetails);

                //Track Access - Client/Session Table - Last Search (Binary Last Search Column Data Set to True)
                this._eventLogger.Log(new EventMessage(clickedContentDetails));

                //Track access - Save last search
                this._analyticsClient.CreateUserSessionClickedContents(contents.Select(content => content.Id).ToList(),
                    ApplicationManager.Instance.AppSettings.CurrentSearchUserSessionId);
            }

            // The reload always runs, including when contents are null or empty.
            await _filterContentViewModel.ReloadSelectedContents(contents, reload, selectedType);
        }
#endif
        #endregion
    }
}
