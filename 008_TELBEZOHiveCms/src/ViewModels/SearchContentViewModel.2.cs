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
using SearchContentResponse = TELBEZO.Hive.Cms.UI.Shared.Models.SearchContentResponse;

#endregion

namespace TELBEZO.Hive.Cms.ViewModels
{
    // ReSharper disable once InconsistentNaming
    public partial class SearchContentViewModel : ViewModelBase, ISearchContentViewModel
    {
        #region Private Methods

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

                // The loop only ends once a fresh fetch, taken with an emptied cache, returns no
                // block with a null LocalPath. A block that never gets a local path keeps this
                // loop running, because the loop has no attempt limit.
                while (missingPalettes.Count > 0)
                {
                    eventLogger.WriteToAssemblyLog("Downloading Palettes: " + string.Join(", ", missingPalettes.Select(b => b.PartFamilyName + ".blk")), EventTypesLogging.APPLICATION_INFO);

                    // Make sure this gets the Resilio downloaded content, so we are not trying to download it again.
                    requiredPaletteBlocks = await HiveAppManager.GetEnhancedView3dPaletteBlocks(content.ContentGuid.ToString(), emptyCache: true);
                    // get the missing palette objects
                    missingPalettes = requiredPaletteBlocks.Where(b => b.LocalPath == null).ToList();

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

        private async void DeleteSingleSelectionVersionedContent()
        {
            HiveAppManager.UpdateAppStatus(HiveAppStatus.Deleting);

            var eventLogger = new EventLoggingDSFunctions(AssemblySessionData.SessionGuid);

            // Delete content from CMS
            var singleSelectionContent = (ContentItem) SingleSelectionContent;

            var responseSuccess = await DeleteContent(singleSelectionContent);
            // An empty or null response means the CMS delete failed. Local files are then left in
            // place, so disk and server stay in step.
            if (string.IsNullOrEmpty(responseSuccess))
            {
                HiveAppManager.UpdateAppStatus(HiveAppStatus.ErrorDeleting);
                return;
            }

            //If success response returned, Delete content from source folder
            var needsRefresh = new Action(() =>
            {
                this.RemoveLocallyModifiedRecords();
            });

            // Get the ContentFiles for the component and all of it's required components
            var contents = ((ContentItem) SingleSelectionContent).ContentData;
            var versions = singleSelectionContent.Versions;

            foreach (var content in contents)
            {
                // Files in the "IMG" category are skipped, so only design files are removed from
                // the source folders.
                var contentFiles = content.ContentFiles.Where(x => !string.Equals("IMG", x.ContentFileCategory));
                DeleteContentFilesFromSource(contentFiles, versions, eventLogger);
            }
            needsRefresh();

            HiveAppManager.UpdateAppStatus(HiveAppStatus.DeletedContent);
        }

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

        private async void DeleteContents()
        {
            HiveAppManager.UpdateAppStatus(HiveAppStatus.Deleting);

            var eventLogger = new EventLoggingDSFunctions(AssemblySessionData.SessionGuid);

            // Only the versioned and unversioned counts are logged. Selected items of any other
            // type are not counted.
            var versionedContentCount = Convert.ToString(SelectedContentItems.Count(x => x.ContentItemType == ContentItemType.SingleAssemblyVersionModel));
            var unVersionedContentCount = Convert.ToString(SelectedContentItems.Count(x => x.ContentItemType == ContentItemType.UnVersionedContentModel));
            eventLogger.WriteToAssemblyLog(string.Format("Versioned Files: " + versionedContentCount + "     Unversioned Files: " + unVersionedContentCount), EventTypesLogging.APPLICATION_INFO);

            // Controls stay disabled from here until the end. They are re-enabled on the CMS
            // failure path as well, so the UI is never left locked after that error.
            HiveAppManager.IsControlsEnabled = false;
            var responseSuccess = await DeleteContents(SelectedContentItems, SelectedLearningPathItems.ToList());
            if (string.IsNullOrEmpty(responseSuccess))
            {
                HiveAppManager.UpdateAppStatus(HiveAppStatus.ErrorDeleting);
                HiveAppManager.IsControlsEnabled = true;
                return;
            }

            ClearSearchedContentItemsIfIsMultiSelectionOn();

            // Successfully deleted content from database
            var contentItems = SelectedContentItems.ToList();
            var learningPathItems = SelectedLearningPathItems.ToList();
            var needsRefresh = new Action(() =>
            {
                this.ClearSelectedContentItems();
                this.ClearSelectedLearningPathItems();
                this.RemoveLocallyModifiedRecords();
            });

            // Delete files from HiveApplication path, resilio sync and classic cms folder
            await Task.Run(() =>
            {
                var contentFilesFromEachSelectedContent = contentItems.SelectMany(x => x.ContentData).ToList();
                var versions = contentItems.SelectMany(x => x.Versions).ToList();

                try
                {
                    var paths = new List<string>();
                    foreach (var content in contentFilesFromEachSelectedContent)
                    {
                        if (content != null)
                        {
                            var contentFiles = content.ContentFiles.Where(x => !string.Equals("IMG", x.ContentFileCategory));
                            foreach (var contentFile in contentFiles)
                                paths.AddRange(HiveAppManager.GetAllLocalPathsByContentFile(contentFile, versions));
                        }
                    }

                    // Paths are de-duplicated because several files or versions can resolve to the
                    // same folder. Any path containing the Windchill folder name is never deleted.
                    paths.Distinct().ToList().ForEach(x =>
                    {
                        try
                        {
                            if (Directory.Exists(x) && !x.Contains(HiveAppManager.AppSettings.CMSWindchillFolderName))
                                PathUtility.DeleteDirectory(x, true);
                        }
                        catch (Exception ex)
                        {
                            eventLogger.WriteToActionLog(ex, string.Format("DeleteContents.DeleteDirectory: {0}", x));
                        }
                        finally
                        {
                            // The matching ".zip" next to each path is tried even when deleting
                            // the folder failed or was skipped. Each failure is logged on its own
                            // and does not stop the other paths.
                            var zipPath = x + ".zip";
                            try
                            {
                                if (File.Exists(zipPath))
                                    File.Delete(zipPath);
                            }
                            catch (Exception ex)
                            {
                                eventLogger.WriteToActionLog(ex, string.Format("DeleteContents.DeleteFile: {0}", zipPath));
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    DebugLog.WriteToAssemblyLog(ex);
                }
            });

            // Delete content from memory
            foreach (var content in contentItems.SelectMany(x => x.ContentData))
            {
                content.LocalPath = null;
                foreach (var contentFile in content.ContentFiles)
                    contentFile.LocalPath = null;
            }

            needsRefresh();

            // The result is not awaited, so statistics refresh while the status switches to
            // deleted.
            GetStatistics(null, false);

            HiveAppManager.IsControlsEnabled = true;

            HiveAppManager.UpdateAppStatus(HiveAppStatus.DeletedContent);
        }

        /// <summary>
        /// Handles the HomeSubTileSelectionChanged event of the EventHub CenterPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="homeSubTile">The HomeSubTile.</param>
        private async void EventHub_HomeSubTileSelectionChanged(object sender, HomeSubTile homeSubTile)
        {
            if (homeSubTile == null) return;
            var uiHomeTileId = homeSubTile.UIHomeTileID;

            // Every case except Filter falls through to the search below. Filter returns right
            // after opening its panel.
            switch ((UICategory) uiHomeTileId)
            {
                    
                case UICategory.ObjectCategory:
                    MemberContentTypes.SelectedContentType = MemberContentTypes.ContentTypes.FirstOrDefault(x => x.ContentTypeName == HiveAppManager.UserSettings.ObjectCategory);
                    break;
                case UICategory.CreatedWithCategory:
                    MemberContentTypes.CreatedWith = HiveAppManager.UserSettings.CreatedWithCategory;
                    break;
                case UICategory.CollectionCategory:
                    MemberContentTypes.SelectedContentType = MemberContentTypes.ContentTypes.FirstOrDefault(x => x.ContentTypeName == HiveAppManager.UserSettings.CollectionCategory);
                    break;
                case UICategory.Filter:
                    DetailFilterPanel.OpenDetailFilterPanel();
                    return;
                case UICategory.Favorites:
                    MemberContentTypes.SelectedContentType = MemberContentTypes.ContentTypes.FirstOrDefault(x => HiveAppManager.UserSettings.IsFavoritesContentTypesSelected(x.ContentTypeName));
                    break;
                case UICategory.DesignType:
                    MemberContentTypes.SelectedContentType = MemberContentTypes.ContentTypes.FirstOrDefault(x => x.ContentTypeName == HiveAppManager.UserSettings.DesignAppTypeCategory);
                    break;
                case UICategory.MyMFGTemplate:
                {
                    // When neither product gallery flag is set, no contents are loaded for this
                    // tile. The search below still runs.
                    if (HiveAppManager.UserSettings.IsMyProductGalleryTypeSelected)
                    {
                        var contentDataModels = await HiveAppManager.GetMyProductGalleryContents();
                        await UpdateSearchContentItemsByContentDatasAsync(contentDataModels);
                    }
                    else if (HiveAppManager.UserSettings.IsMyProductGalleryContentsSelected)
                    {
                        var contentDataModels = await HiveAppManager.GetMyProductGalleryContentItems();
                        await UpdateSearchContentItemsByContentDatasAsync(contentDataModels);
                    }
                }
                break;

                case UICategory.HiveTemplate:
                    // This search is not awaited here. The hive template tile is excluded from the
                    // all-content search below so that the two do not run twice.
                    SearchContentAsync(true);
                    break;

                case UICategory.MyLearningPath:
                    MemberContentTypes.SelectedContentType = MemberContentTypes.ContentTypes.FirstOrDefault(x => x.ContentTypeName == HiveAppManager.UserSettings.MyLearningPathCategory);
                    break;
            }

            if ((UICategory)uiHomeTileId != UICategory.HiveTemplate)
                // Load root content if this is no from hive template home sub-tiles
                await SearchAllContentAndLearningPath();
        }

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

        private void ClearSelectedContentItems()
        {
            SelectedContentItems.Clear();
            OnPropertyChanged(nameof(SelectedContentItems));
        }

        /// <summary>
        /// Loads more(Previous) content items into the UI.
        /// </summary>
        private async void LoadMoreContent()
        {
            await GetStatistics(HiveAppManager.UserSettings.PreviousCategory, false, false, true);
        }

        /// <summary>
        /// Marks as favorite.
        /// </summary>
        private async void MarkAsFavorite()
        {
            HiveAppManager.UpdateAppStatus(HiveAppStatus.AddingToFavorites);
            await UpdateSelectedContentFlag(Flag.Favorite, null);
            HiveAppManager.UpdateAppStatus(HiveAppStatus.AddedToFavorites);
        }

        /// <summary>
        /// Removes the favorite.
        /// </summary>
        private async void RemoveFavorite()
        {
            HiveAppManager.UpdateAppStatus(HiveAppStatus.DeletingFromFavorites);

            await UpdateSelectedContentFlag(Flag.Unfavorite, SelectedContent);

            await GetStatistics(HiveAppManager.UserSettings.FavoriteCategory, false);
            HiveAppManager.UpdateAppStatus(HiveAppStatus.DeletedFromFavorites);
        }

        private async void DesignApplicationManager_OnSelectionChanged(object sender, string e)
        {
            if (HiveAppManager.UserSettings.DesignApplicationType == DesignApplicationType.Revit)
            {
                ApplicationSidebarViewModel?.ApplicationExtensionFilter?.Initialize();
                ApplicationSidebarViewModel?.ApplicationVersionFilter?.Initialize();
            }

            await SearchContentAsync(true);
        }

        /// <summary>
        /// Handles the Search event of the SearchBarViewModel control.
        /// This event handles both Run and WebUI requests.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The e.</param>
        private async void SearchBarViewModel_OnSearch(object sender, string e)
        {
            // A new search starts only when no search is running; a null task counts as finished.
            // Otherwise the search is chained after the running one, and the model refresh below
            // runs only in the first branch.
            if (CurrentSearchTask?.IsCompleted != false)
            {
                CurrentSearchTask = SearchContentAsync(true);
                // ConfigureAwait(false) lets the following refresh resume on a worker thread
                // rather than on the UI thread.
                await CurrentSearchTask.ConfigureAwait(false);

                await UpdateModelDependentOnSearchResponseAndRefreshUIAsync();
            }
            else
                CurrentSearchTask = CurrentSearchTask.ContinueWith(x => SearchContentAsync(true));
        }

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

        /// <summary>
        /// Gets the content actual paths asynchronous.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>Task&lt;List&lt;System.String&gt;&gt;.</returns>
        public async Task<List<string>> GetContentActualPath(Content content)
        {
            var fullPaths = new List<string> { };
            if (content?.ContentFiles == null)
                return await Task.FromResult(fullPaths);

            return await DoWorkAsync(() =>
            {
                // Only "CAD" files with an active extension are used. Each one is indexed with the
                // content's version number.
                var cfis = (from contentFile in content.ContentFiles where contentFile != null where contentFile.ContentFileCategory == "CAD" where Constants.ActiveFileExtensionList.Contains(contentFile.ContentFileExtension) select new ContentFileIndex(content.VersionNumber, contentFile)).ToList();

                var version = content.AssociatedPublishedVersion;
                // The associated published version takes priority over the published version. For
                // learning path content, the learning path's versions replace the content's own.
                if (string.IsNullOrWhiteSpace(version) == true)
                    version = content.PublishedVersion;

                if(content.LearningPath is TELBEZO.Hive.Cms.Models.LearningPath learningPath)
                {
                    version = learningPath.AssociatedPublishedVersion;
                    if (string.IsNullOrWhiteSpace(version) == true)
                        version = learningPath.PublishedVersion;
                }

                // Without a version no sync path can be built, so an empty list is returned.
                if (string.IsNullOrWhiteSpace(version) == true)
                    return fullPaths;

                var publishedItem = new PublishedItem {
                    PublishedGuid = content.ContentGuid.ToString(),
                    PublishedVersion = version,
                    VersionNum = (double)content.VersionNumber
                };

                var userInfo = HiveAppManager.GetUserInformation();
                var contentBasePath = HiveAppManager.GetLocalContentRootFolder();
                var processId = UWPDataAccess.ProcessId;

                foreach (var cfi in cfis.Where(fi => fi != null))
                {
                    var syncItem = new FileSyncObject();
                    syncItem.CreateSynchronizeObject(publishedItem, contentBasePath, cfi, userInfo, processId);
                    var sn = syncItem.GetSyncIndexWithProcessID();
                    // Several files can map to the same local path, so each path is added only
                    // once.
                    if (!fullPaths.Contains(sn.LocalPath))
                        fullPaths.Add(sn.LocalPath);
                }

                return fullPaths;
            });
        }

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

        #endregion
    }
}
