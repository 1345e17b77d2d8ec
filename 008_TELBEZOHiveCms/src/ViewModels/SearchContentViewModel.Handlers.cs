#region Namespaces

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;
using TELBEZO.Hive.Cms.Framework;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Client.Shared.Models;
using TELBEZO.Client.Shared;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Shared;
using TELBEZO.Analytics.Shared.Models;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.Shared.Enum;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Util.DebugTools;
using TELBEZO.Util.LoggingTools;
#if SEARCH_OTHER_PRODUCT // Not built: the other product's search response.
using SearchContentResponse = TELBEZO.Hive.Cms.UI.Shared.Models.SearchContentResponse;
#endif

#endregion

namespace TELBEZO.Hive.Cms.ViewModels
{
    // ReSharper disable once InconsistentNaming
    public partial class SearchContentViewModel : ViewModelBase, ISearchContentViewModel
    {
        #region Private Methods

#if SEARCH_OTHER_PRODUCT // Not built: the other product's sheet-set and palette-block downloads, comparison side bar, learning paths and sign-in hook (HiveAppManager, Resilio sync, ComparisonSideBar, MemberContentTypes).
        private async Task<bool> DownloadSheetSetFiles(IEnumerable<Content> sheetSetContents, EventLoggingDSFunctions eventLogger)
        {
            // Download all sheet set files together
            var downloadTasks = sheetSetContents.Select(content => DownloadContentFilesSync(content, eventLogger));
            // All sheet set downloads run at the same time. The result is true only if every one
            // succeeded, and an empty set counts as a success.
            var downloadResults = await Task.WhenAll(downloadTasks);
            var failed = downloadResults.Where(result => !result);
            return !failed.Any();
        
        }

        private async Task LoadRequiredPaletteBlocks(Content content, EventLoggingDSFunctions eventLogger)
        {
            var requiredPaletteBlocks =  await HiveAppManager.GetEnhancedView3dPaletteBlocks(content.ContentGuid.ToString(), emptyCache: true);
            
            if (requiredPaletteBlocks != null)
            {
                var missingPalettes = requiredPaletteBlocks.Where(b => b.LocalPath == null).ToList();
                eventLogger.WriteToAssemblyLog("Missing Palettes: " + (missingPalettes.Count < 1 ? "None" : string.Join(", ", missingPalettes.Select(p => p.PartFamilyName+".blk"))), EventTypesLogging.APPLICATION_INFO);

                // The loop ends once a fresh fetch, taken with an emptied cache, returns no block
                // with a null LocalPath, or when a pass's downloads left as many blocks missing
                // as before them (a download that fails would otherwise be tried forever).
                var lastMissingCount = int.MaxValue;
                while (missingPalettes.Count > 0)
                {
                    eventLogger.WriteToAssemblyLog("Downloading Palettes: " + string.Join(", ", missingPalettes.Select(b => b.PartFamilyName + ".blk")), EventTypesLogging.APPLICATION_INFO);

                    // Make sure this gets the Resilio downloaded content, so we are not trying to download it again.
                    requiredPaletteBlocks = await HiveAppManager.GetEnhancedView3dPaletteBlocks(content.ContentGuid.ToString(), emptyCache: true);
                    // get the missing palette objects
                    missingPalettes = requiredPaletteBlocks.Where(b => b.LocalPath == null).ToList();
                    if (missingPalettes.Count >= lastMissingCount)
                        break;
                    lastMissingCount = missingPalettes.Count;

                    foreach (var requiredPaletteContent in missingPalettes)
                    {
                        eventLogger.WriteToAssemblyLog("Downloading: " + requiredPaletteContent.PartFamilyName + ".blk", EventTypesLogging.APPLICATION_INFO);

                        var fileIndex = new ContentFileIndex
                        {
                            CMSVersion = requiredPaletteContent.VersionNumber,
                            ContentFileCode = requiredPaletteContent.ContentFileCode,
                            ContentFileExtension = "blk",
                            ContentFileName=requiredPaletteContent.PartFamilyName,
                            Application = HiveAppManager.AppSettings.CMSApplicationName,
                            Category = HiveAppManager.UserSettings.DesignApplicationType.ToString(),
                        };

                        var syncObject = CreateOrOpenLocalSyncItem(new PublishedItem{ PublishedGuid = requiredPaletteContent.ContentGuid.ToString() }, fileIndex).FileSyncObject;
                        await syncObject.SyncItem(eventLogger);
                    }
                }
            }
        }

        internal async Task LoadContentAsync(Content content, bool reload)
        {
            if (reload)
                SelectedContentDetails = null;
            
            SelectedContent = content;
            CompatibleMemberContents = new Tuple<List<Content>, int>(new List<Content> { content }, 1);
            AssemblyContents = new Tuple<List<Content>, int>(new List<Content> { content }, 1);

            // Selection and the single-item comparison and assembly lists are set before this
            // guard. A null content, or one without a guid, still clears the panels to show only
            // itself.
            if (content?.ContentGuid == null) return;
            
            var eventLogger = new EventLoggingDSFunctions(AssemblySessionData.SessionGuid,
                new LoggingGuidSet { PublishedGuid = content.ContentGuid.ToString() });

            // Only wait for content details if we are loading from cms. There is a common situation where we load from cms after
            // the details were loaded from fileProperties to get more details. In that situation if we wait we cause a deadlock.
            if (reload)
                await GetContentDetails(content);

            await LoadRequiredPaletteBlocks(content, eventLogger);

            HiveAppManager.SelectedComparisonSerial = content.AssociatedComparisonHash;

            RefreshComparisonSideBar();
            

            await LoadComparisonContentsAsync(content);

            // Layouts are loaded only when the item has no comparison contents. A null
            // OtherViewLayouts counts as zero, which hides the layout navigation.
            if (ComparisonSideBar.ComparisonContentList.Count < 1)
            {
                ComparisonSideBar.LayoutCount = content?.OtherViewLayouts?.Count ?? 0;
                ComparisonSideBar.DisplayLayoutSetNavigation = ComparisonSideBar.LayoutCount > 0;
                await LoadLayoutContentsAsync(content);
            }
            LoadingComparisonItems = false;

            // Only items that belong to a learning path have their files downloaded again, and
            // forceDownload makes that happen even when local copies exist.
            if (content.LearningPath?.Items != null)
            {
                await HiveAppManager.GetOrDownloadContentFilesByContentItemAsync(content, forceDownload:true, eventLogger: eventLogger);
            }
        }

        private bool AnyContentSelected()
        {
            return SelectedContentItems.Any() || SelectedLearningPathItems.Any();
        }

        /// <summary>
        /// Handles the OnSignIn event of the HiveApplicationNavigationManager. This event is fired just after the User signs in.
        /// </summary>
        /// <param name="sender">The source of the event, HiveApplicationNavigationManager.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void AppOnSignIn(object sender, EventArgs e)
        {
            if (Application.Current?.MainWindow != null)
                BindingOperations.ClearBinding(Application.Current.MainWindow,
                    UIElement.IsEnabledProperty);

            // Reload the MemberContentTypes here instead of in the constructor preventing out ALLCONTENT_VIEW sign-in after previously signing in.
            InitializeMemberContentTypesWithoutResults();
            MemberContentTypes?.RefreshPropertiesForDefaultMemberContentType();

            SearchBarViewModel?.InitializeSearchBar(HiveAppManager.UserSettings);
        }
#endif

        private async void DeleteSingleSelectionVersionedContent()
        {
            // One content: the delete dialog lets the user delete all its versions or only the ones chosen. The dialog works
            // on a copy, so the shown content keeps its files until the server has deleted them.
            var singleSelectionContent = SelectedContent;
            if (singleSelectionContent == null) return;
            var deleteContentViewModel = new DeleteContentViewModel(new Content(singleSelectionContent));
            if (!DialogPresenter.ShowDialog(deleteContentViewModel, Window)) return;

            await DeleteVersionsAsync(singleSelectionContent, deleteContentViewModel);
            // The other product also removed the local copies from its source folders and Resilio sync (not in this
            // product).
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's local source folders and Resilio sync.
        private void DeleteContentFilesFromSource(IEnumerable<ContentFile> contentFiles, List<IntIdName> versions, EventLoggingDSFunctions eventLogger)
        {
            // Get FileResults
            var collectionFileResults = HiveAppManager.DeleteContentFilesFromSourceByContentFiles(contentFiles, versions, HiveAppManager.UserSettings.SessionGuid);

            // A failure on one file is logged and does not stop the removal of the rest.
            collectionFileResults.ForEach(fileResult =>
            {
                try
                {
                    // Targets whose path holds "PALETTES" (checked without regard to case) go
                    // through the delete-specific sync removal because of file locks on palettes.
                    // All other targets use the normal removal.
                    if(fileResult.TargetLocation.ToUpper ().Contains ("PALETTES"))
                        // Seeing some really weird file locks on palettes. This at least fixes that.
                        // See git commit 1241489b522b77f686142e7f4c97080ffdbc9ffe
                        HiveAppManager.RemoveContentFilesFromResilioSyncForDelete(fileResult, eventLogger);
                    else
                        HiveAppManager.RemoveContentFilesFromResilioSync(fileResult, eventLogger);
                }
                catch (Exception ex)
                {
                    DebugLog.WriteToAssemblyLog(ex);
                }
            });
        }
#endif

        private async void DeleteContents()
        {
            // Each selected content is deleted on the server (all its versions) and taken off the results once deleted;
            // the other product's local copies (HiveApplication path, Resilio sync, classic CMS folders) and statistics
            // are not in this product.
            var contentItems = SelectedContentItems.ToList();
            try {
                foreach (var contentItem in contentItems) {
                    await Contents.DeleteAsync(contentItem.Data.ContentId);
                    _contentItems.Remove(contentItem);
                }
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "deleting the content");
            }
            ClearSelectedContentItems();
        }

        /// <summary>
        /// Handles the HomeSubTileSelectionChanged event of the EventHub CenterPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="homeSubTile">The HomeSubTile.</param>
        private async void EventHub_HomeSubTileSelectionChanged(object sender, HomeSubTile homeSubTile)
        {
            if (homeSubTile == null) return;
            try {
                // The home screen's sub tile (a saved search, library, tag or category) is checked in the filter pane's
                // matching picker and all content is searched with it (the other product's UICategory tiles are its own).
                switch (homeSubTile.Type) {
                    case HomeTileType.SavedSearches:
                        if (homeSubTile.Value is SavedSearch savedSearch)
                            await ExecuteSavedSearchAsync(savedSearch);
                        return;
                    case HomeTileType.MyLibraries:
                        _filterContentViewModel.LibrarySelectorViewModel.Select(new[] { ((MyLibrary)homeSubTile.Value).Id });
                        break;
                    case HomeTileType.Tags:
                        _filterContentViewModel.TagSelectorViewModel.Select(new[] { ((MyTag)homeSubTile.Value).Id });
                        break;
                    case HomeTileType.RevitCategories:
                        _filterContentViewModel.RevitCategorySelectorViewModel.Select(new[] { ((Shared.Revit.Models.RevitCategory)homeSubTile.Value).Id });
                        break;
                    case HomeTileType.AcadCategories:
                        _filterContentViewModel.AcadCategorySelectorViewModel.Select(new[] { ((Shared.Acad.Models.AcadCategory)homeSubTile.Value).Id });
                        break;
                }

                _searchQuery = string.Empty;
                await SearchContentAsync();
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "searching the content of the home tile");
            }
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's home tiles (statistics categories), its filter panel and its paging (HiveAppManager, DetailFilterPanel, MemberContentTypes).
        /// <summary>
        /// Handles the HomeTileSelectionChanged event of the EventHub CenterPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="homeTile">The HomeTile.</param>
        private async void EventHub_HomeTileSelectionChanged(object sender, Shared.Models.HomeTile homeTile)
        {
            if (homeTile == null) return;
            var uiHomeTileId = homeTile.UIHomeTileID;

            switch ((UICategory) uiHomeTileId)
            {
                case UICategory.NewContents:
                    await GetStatistics(HiveAppManager.UserSettings.NewCategory, false);
                    break;
                case UICategory.TrendingContents:
                    await GetStatistics(HiveAppManager.UserSettings.TrendingCategory, false);
                    break;
                case UICategory.RecentContents:
                    await GetStatistics(HiveAppManager.UserSettings.RecentCategory, false);
                    break;
                case UICategory.ActivityContents:
                    await GetStatistics(HiveAppManager.UserSettings.MyActivityCategory, false);
                    break;
                case UICategory.AllContents:
                    await SearchAllContentAndLearningPath();
                    break;
            }
        }

        private async void FilterContentViewModel_FiltersApplied(object sender, EventArgs e)
        {
            // A for loop with an index walks the selection in place, clearing the after-filter
            // mark on each selected item.
            for (var i = 0; i < SelectedContentItems.Count; i++)
            {
                SelectedContentItems[i].IsSeletedAfterFilter = false;
            }
            DetailFilterPanel.ClosePanel();
        }

        /// <summary>
        /// load more content if can.
        /// </summary>
        public async void LoadMoreContentsIfAny()
        {
            // Paging is skipped while a load is in progress, so one scroll event cannot advance
            // the counter twice.
            if (!MemberContentTypes.SelectedContentType.CanLoadMore || HiveAppManager.HiveAppStatus == HiveAppStatus.Loading)
                return;

            // The counter moves forward by one page size. For example, with 20 per page, a counter
            // of 40 becomes 60 before the next empty search.
            HiveAppManager.PaginationCounter += HiveAppManager.UserSettings.ContentCountPerPage;
            await SearchBarViewModel.DoEmptySearch();
        }
#endif

        private void ClearSelectedContentItems()
        {
            _selectedContentItems.Clear();
            IsSingleItemSelected = false;
            IsMultipleItemsSelected = false;
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's statistics paging (GetStatistics); this product's is LoadNextPageAsync (SearchContentViewModel.Search.cs).
        /// <summary>
        /// Loads more(Previous) content items into the UI.
        /// </summary>
        private async void LoadMoreContent()
        {
            await GetStatistics(HiveAppManager.UserSettings.PreviousCategory, false, false, true);
        }
#endif

        /// <summary>
        /// Marks as favorite.
        /// </summary>
        private async void MarkAsFavorite()
        {
            try {
                foreach (var content in SelectedContents.ToList())
                    await Contents.MarkAsFavoriteAsync(content.ContentId);
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "adding the content to the favorites");
            }
        }

        /// <summary>
        /// Removes the favorite.
        /// </summary>
        private async void RemoveFavorite()
        {
            // The other product then reloaded its favorites category (GetStatistics), which this product has not.
            try {
                foreach (var content in SelectedContents.ToList())
                    await Contents.RemoveFavoriteAsync(content.ContentId);
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "removing the content from the favorites");
            }
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's application side bar filters.
        private async void DesignApplicationManager_OnSelectionChanged(object sender, string e)
        {
            if (HiveAppManager.UserSettings.DesignApplicationType == DesignApplicationType.Revit)
            {
                ApplicationSidebarViewModel?.ApplicationExtensionFilter?.Initialize();
                ApplicationSidebarViewModel?.ApplicationVersionFilter?.Initialize();
            }

            await SearchContentAsync(true);
        }
#endif

        /// <summary>
        /// Handles the Search event of the SearchBarViewModel control.
        /// This event handles both Run and WebUI requests.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The e.</param>
        private async void SearchBarViewModel_OnSearch(object sender, string e)
        {
            // A new search starts only when no search is running; a null task counts as finished.
            // Otherwise the search is chained after the running one.
            _searchQuery = e;
            try {
                if (CurrentSearchTask?.IsCompleted != false) {
                    CurrentSearchTask = SearchContentAsync();
                    await CurrentSearchTask;
                }
                else
                    CurrentSearchTask = CurrentSearchTask.ContinueWith(x => SearchContentAsync()).Unwrap();
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "searching the content");
            }
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's suggestion loading, statistics search, filter counts and Revit details (HiveAppManager, MemberContentTypes, SearchedContentItems).
        private async void SearchBarViewModel_SearchSuggestedItemSelected(object sender, SearchSuggestionItem searchSuggestionItem)
        {
            try
            {
                // On the web build with no run host address set, the suggestion opens in the
                // browser and is not loaded in the app.
                if(HiveAppManager.AppSettings.IsWeb && string.IsNullOrWhiteSpace(HiveAppManager.UserSettings.RunHostAddress))
                {
                    HiveAppManager.UpdateAppStatus(HiveAppStatus.Searching);
                    await HiveAppManager.OpenBrowserWithSearchedItemPage(searchSuggestionItem.ContentGuid);
                }
                else if (string.IsNullOrWhiteSpace(searchSuggestionItem?.ContentGuid) == false)
                {
                    await GetStatistics(null, false, true);

                    // An item already in the results is selected through its flag, which raises
                    // its selection-changed handler. Otherwise the item is loaded by guid and
                    // version as a reload.
                    var item = SearchedContentItems.FirstOrDefault(c => c.ContentData?.FirstOrDefault()?.ContentGuid == searchSuggestionItem.ContentGuid);
                    if (item != null)
                        // ReSharper disable once PossibleNullReferenceException
                        item.IsItemSelected = true; // Triggers the ContentItem_IsItemSelectedChanged event of the selected content.
                    else
                        await LoadContentAsync(new Content
                        {
                            ContentGuid = new Guid(searchSuggestionItem.ContentGuid),
                            VersionNumber = searchSuggestionItem.VersionNumber
                        }, true);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Search all required info for this app.
        /// Get Total Content, tile info and current categories content...
        /// </summary>
        /// <param name="isNewSearch">if set to <c>true</c> [is new search].</param>
        private async Task SearchContentAsync(bool isNewSearch)
        {
            // Whenever we begin a new search, we should reset our stopwatch and SW Message.
            if(isNewSearch)
                HiveAppManager.HiveStopwatch.Reset();

            await GetStatistics(HiveAppManager.UserSettings.CurrentHomeCategoryType, initializeCenterPanel: isNewSearch);

            HiveAppManager.HiveStopwatch.Stop();

            // The row offset from the new LoadMore, is determined from the reslts above
            HiveAppManager.PaginationRowOffSet = !HiveAppManager.CanLoadMorePage ? 0 : HiveAppManager.ContentOffset.ToInt();

            HiveAppManager.HiveStopwatch.Start();

            // When a next page exists, it loads right away. Otherwise the desktop build scrolls
            // the results back to the top.
            if (HiveAppManager.CanLoadMorePage)
                LoadMoreContentsIfAny();
            else
                if(!AppSettingsHelper.IsWeb)
                    CenterPanelViewModel.ContentItemsScrollViewer.ScrollToHome();

            HiveAppManager.HiveStopwatch.Stop();

            HiveAppManager.IsSelectAllContent = false;
        }

        private void UpdateAppliedFilterCountAndLabel()
        {
            // Each selected type is assigned in turn, so the last entry across the three filter
            // lists ends up as the selected type.
            if (FilterContentViewModel.SelectedContentTypes != null)
                foreach (var c in FilterContentViewModel.SelectedContentTypes)
                    MemberContentTypes.SelectedContentType = c;

            if (FilterContentViewModel.SelectedActionTypes != null)
                foreach (var c in FilterContentViewModel.SelectedActionTypes)
                    MemberContentTypes.SelectedContentType = c;

            if (FilterContentViewModel.SelectedCollectionTypes != null)
                foreach (var c in FilterContentViewModel.SelectedCollectionTypes)
                    MemberContentTypes.SelectedContentType = c;

            if (MemberContentTypes?.SelectedContentType == null) return;

            var filterCount = 0;

            if (MemberContentTypes.SelectedContentType.Filters == null)
                MemberContentTypes.SelectedContentType.Filters = new Filters();

            // The count is the number of selected filter items across all attributes. The
            // multiplier is 0 only when the count is already 0, so it does not change the sum; for
            // example, 2 and 3 selected give "(5)".
            MemberContentTypes.SelectedContentType.Filters.AttributeIntIDLabelsFilteredAndSorted.ForEach(x => filterCount = filterCount + (x.FilterItems.Count(y => y.IsSelected) * ((x.FilterItems.Count(y => y.IsSelected) < 1) ? 0 : 1)));

            MemberContentTypes.SelectedContentType.SelectedAttributeContextCount = "(" + filterCount + ")";
        }

        /// <summary>
        /// Gets the ContentDetails of the Content specified asynchronously.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>Task&lt;System.String&gt;.</returns>
        public async Task<string> GetContentDetails(Content content)
        {
            if (content == null)
                return await Task.FromResult(
                    "I'm not sure which component you selected, please try selecting again.  If you continues to receive this error please submit the file you tried to run as feedback...");

            // Details are cleared before loading, so stale text from the previous item is never
            // shown while the fetch runs.
            SelectedContentDetails = null;

            var data = string.Empty;
            switch (HiveAppManager.UserSettings.DesignApplicationType)
            {
                case DesignApplicationType.Revit:
                    // this is the process that will occur when requesting a chunk of data from the Revit start page in the CMS.
                    if (content.ContentFiles != null && content.ContentFiles.Count > 0)
                    {
                        // A "tpl" file takes priority over an "rfa" file. Any other design
                        // application leaves the data empty.
                        var cfi = content.ContentFiles.Find(x => x.ContentFileExtension.Equals("tpl"));
                        if (cfi == null)
                            cfi = content.ContentFiles.Find(x => x.ContentFileExtension.Equals("rfa"));

                        if (cfi != null)
                            data = await HiveAppManager.GetRevitContentDetails(cfi);
                    }

                    break;
            }

            return await DoWorkAsync(() =>
            {
                // SelectedContentDetails is set on the UI dispatcher because this lambda runs
                // through DoWorkAsync.
                if (System.Windows.Application.Current.Dispatcher != null)
                    System.Windows.Application.Current.Dispatcher.Invoke((Action) delegate
                    {
                        SelectedContentDetails = data;
                    });
                return data;
            });
        }
#endif

        /// <summary>
        /// Gets the content actual paths asynchronous.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>Task&lt;List&lt;System.String&gt;&gt;.</returns>
        public async Task<List<string>> GetContentActualPath(Content content)
        {
            // The local path of each of the content's files, fetched by the content file provider, each path once
            // (the other product built them from its sync objects).
            var fullPaths = new List<string>();
            if (content?.ContentFiles == null)
                return fullPaths;

            foreach (var contentFile in content.ContentFiles.Where(contentFile => contentFile != null)) {
                var path = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                if (!string.IsNullOrEmpty(path) && !fullPaths.Contains(path))
                    fullPaths.Add(path);
            }

            return fullPaths;
        }

#if SEARCH_OTHER_PRODUCT // Not built: the other product's Revit executables, carousel categories, learning paths and content types (CenterPanelViewModel, MemberContentTypes).
        /// <summary>
        /// Extracts the revit executable path and gets the file specific target location.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>System.String.</returns>
        private string GetRevitExeFromFilename(string filename)
        {
            // Names are compared in lowercase against a fixed list of Revit releases. A name that
            // matches none of them returns an empty string.
            if (string.IsNullOrEmpty(filename) || string.IsNullOrWhiteSpace(filename))
                return string.Empty;

            if (filename.ToLower().Contains("revit 2018 (64-bit)"))
                return "Revit 2018 (64-bit)";

            if (filename.ToLower().Contains("revit 2019 (64-bit)"))
                return "Revit 2019 (64-bit)";

            if (filename.ToLower().Contains("revit 2020 (64-bit)"))
                return "Revit 2020 (64-bit)";

            if (filename.ToLower().Contains("revit 2021 (64-bit)"))
                return "Revit 2021 (64-bit)";

            if (filename.ToLower().Contains("revit 2022 (64-bit)"))
                return "Revit 2022 (64-bit)";

            if (filename.ToLower().Contains("revit 2023 (64-bit)"))
                return "Revit 2023 (64-bit)";

            if (filename.ToLower().Contains("revit 2024 (64-bit)"))
                return "Revit 2024 (64-bit)";

            return string.Empty;
        }

        private void SetViewCategory(ViewLayout vl)
        {
            if (vl == null)
            {
                CenterPanelViewModel.IsCarouselViewVisible = false;
                return;
            }

            // Category and carousel layouts show the carousel with the selected type's default
            // count. When no type is selected, the panel's own count is used instead. Category and
            // favorites gallery types always hide it.
            if (!HiveAppManager.UserSettings.IsContentCategoriesOrFavoritesGalleryTypeSelected)
            {
                switch (vl)
                {
                    case ViewLayout.Category:
                        CenterPanelViewModel.IsCarouselViewVisible = true;

                        if (MemberContentTypes.SelectedContentType != null)
                            HiveAppManager.UserSettings.CarouselViewCount = MemberContentTypes.SelectedContentType.DefaultCarouselCount;
                        else
                            HiveAppManager.UserSettings.CarouselViewCount = CenterPanelViewModel.CategoryCount;
                        break;
                    case ViewLayout.Carousel:
                        CenterPanelViewModel.IsCarouselViewVisible = true;

                        if (MemberContentTypes.SelectedContentType != null)
                            HiveAppManager.UserSettings.CarouselViewCount = MemberContentTypes.SelectedContentType.DefaultCarouselCount;
                        else
                            HiveAppManager.UserSettings.CarouselViewCount = CenterPanelViewModel.CarouselCount;
                        break;
                    default:
                        CenterPanelViewModel.IsCarouselViewVisible = false;
                        break;
                }

                return;
            }
            CenterPanelViewModel.IsCarouselViewVisible = false;
        }

        private void ClearSelectedLearningPathItems()
        {
            SelectedLearningPathItems.Clear();
            OnPropertyChanged(nameof(SelectedLearningPathItems));
        }
        private bool HasSelectedContentType()
        {
            return MemberContentTypes?.SelectedContentType != null;
        }
        private bool IsAllContentsSelected()
        {
            return ReferenceEquals(MemberContentTypes.SelectedContentType, MemberContentTypes.AllContents);
        }
        private bool IsAllContentsTypeActive()
        {
            return ReferenceEquals(MemberContentTypes.SelectedContentType, MemberContentTypes.AllContents);
        }
        private ContentItem FindSearchedContentItem(Content content)
        {
            // Items are matched on both guid and version number, so other versions of the same
            // content do not match.
            return SearchedContentItems.FirstOrDefault(contentItem => contentItem.ContentData.Any(x => x.ContentGuid == content.ContentGuid && x.VersionNumber == content.VersionNumber));
        }
#endif

        #endregion
    }
}
