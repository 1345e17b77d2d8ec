// The third part of SearchContentViewModel: its constructor (the services and commands its other two parts use), the
// selection, the search text of the search bar, the deletion of one content's versions chosen in the delete dialog,
// and the results paged from the content client's search, the download of the chosen contents' files, the revert of a
// preview image and the details pane shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad.Controls;

namespace TELBEZO.Hive.Cms.ViewModels {
    public partial class SearchContentViewModel {
        private readonly List<ContentItem> _selectedContentItems = new List<ContentItem>();
        private string _searchQuery = string.Empty;

        public SearchContentViewModel(IContentOpener contentOpener, IDesignApplicationManager designApplicationManager,
            IFilterContentViewModel filterContentViewModel, ContentDetailsViewModel contentDetailsViewModel,
            ISearchBarViewModel searchBarViewModel, IEventHub eventHub, IContentFileProvider contentFileProvider) {
            _contentOpener = contentOpener;
            _designApplicationManager = designApplicationManager;
            _filterContentViewModel = filterContentViewModel;
            _contentDetailsViewModel = contentDetailsViewModel;
            _searchPageId = Guid.NewGuid();
            _contentFileProvider = contentFileProvider;
            _contentItems = new ObservableRangeCollection<ContentItem> { PageSize = Properties.Settings.Default.ItemsToDisplayPerPage };
            _contentSuggestions = new ObservableRangeCollection<SearchSuggestionItem>();

            _openContentCommand = new RelayCommand(OpenContent);
            _markAsFavoriteCommand = new RelayCommand(MarkAsFavorite);
            _removeFavoriteCommand = new RelayCommand(RemoveFavorite);
            _assignLibrariesCommand = new RelayCommand(AssignLibraries);
            _removeLibrariesCommand = new RelayCommand(RemoveLibraries);
            _assignTagsCommand = new RelayCommand(AssignTags);
            _removeTagsCommand = new RelayCommand(RemoveTags);
            // One content goes through the delete dialog (all or chosen versions); several are deleted whole.
            _deleteContentsCommand = new RelayCommand(() => {
                if (IsSingleItemSelected) DeleteSingleSelectionVersionedContent();
                else DeleteContents();
            });
            _changeViewLayoutCommand = new RelayCommand<ViewLayout>(layout => ActiveViewLayout = layout);
            // Every page comes from the server here, so loading contents is loading the next page (the other product
            // first paged through the data cards it held). Assigning a preview image stays out: it was a snapshot of the
            // other product's viewport (ViewportCaptureManager, MainPage) and AssignPreviewImageRequest carries no image.
            _loadMoreContentCommand = _loadContentsCommand = new RelayCommand(() => RunLoading(LoadNextPageAsync, "loading more content"));
            _reloadContentsCommand = new RelayCommand(() => RunLoading(SearchContentAsync, "reloading the content"));
            _downloadContentCommand = new RelayCommand(() => RunLoading(DownloadContentsAsync, "downloading the content"));
            _revertPreviewImageCommand = new RelayCommand(() => RunLoading(RevertPreviewImageAsync, "reverting the preview image"));
            _showContentDetailsPaneCommand = new RelayCommand(() => IsContentDetailsPaneVisible = true);

            if (searchBarViewModel != null) searchBarViewModel.OnSearch += SearchBarViewModel_OnSearch;
            if (eventHub != null) eventHub.HomeSubTileSelectionChanged += EventHub_HomeSubTileSelectionChanged;
        }

        /// <summary>
        /// The content properties shown by the results table's columns, in the columns' order (the view sorts by them).
        /// </summary>
        public List<string> DataGridColumnsNoBlank { get; } = new List<string> { nameof(Content.Name), nameof(Content.ContentType), nameof(Content.DocumentType) };

        /// <summary>
        /// The direction of the next sort of the results table by the column clicked.
        /// </summary>
        public System.ComponentModel.ListSortDirection ListSortDirection { get; set; }

        /// <summary>
        /// The search that runs (a new one waits for it).
        /// </summary>
        public Task CurrentSearchTask { get; private set; }

        /// <summary>
        /// The state of the running search: the signed-in user.
        /// </summary>
        public SearchingData SearchingData => new SearchingData { CurrentUserId = App?.ActiveUser?.Id };

        /// <summary>
        /// Whether the details pane of the chosen content is shown (the view's details toggle).
        /// </summary>
        public bool IsContentDetailsPaneVisible {
            get => _isContentDetailsPaneVisible;
            set => SetField(ref _isContentDetailsPaneVisible, value);
        }

        private bool _isContentDetailsPaneVisible;

        /// <summary>
        /// A page (from 0) of the search text with the filter pane's filters, through the content client's search: the
        /// first replaces the results, a later one is added after them. The search's total is the server's (or, when
        /// it gives none, the results held); more can be loaded while fewer are held.
        /// </summary>
        private async Task<List<Content>> SearchPageAsync(int page, bool reset) {
            var request = _filterContentViewModel.CreateSearchRequest(_searchQuery);
            request.Page = page + 1;
            request.PageSize = _contentItems.PageSize;
            var response = await Contents.SearchAsync(request);
            var contents = response?.Contents ?? new List<Content>();
            if (reset) _contentItems.Reset(contents.Select(content => new ContentItem(content, this)));
            else _contentItems.AddRange(contents.Select(content => new ContentItem(content, this)));
            SearchTotal = response?.TotalCount ?? _contentItems.Count;
            CanLoadMoreContent = _contentItems.Count < SearchTotal;
            return contents;
        }

        /// <summary>
        /// Adds the next page of the search to the results, when the search found more.
        /// </summary>
        private async Task LoadNextPageAsync() {
            if (!CanLoadMoreContent) return;
            await SearchPageAsync(_currentPage + 1, false);
            _currentPage++;
        }

        /// <summary>
        /// Fetches the file of each chosen content from the CMS and writes it on this computer (the content file
        /// provider; the path is kept on the content's file, where opening and dragging the content look first).
        /// </summary>
        private async Task DownloadContentsAsync() {
            foreach (var content in SelectedContents.ToList())
                await _contentFileProvider.GetContentAbsolutePathAsync(content);
        }

        /// <summary>
        /// Update (the results' menu): the block of the chosen content's name in the AutoCAD that opens it is
        /// overwritten with the version the user picks (the version selector).
        /// </summary>
        public void UpdateAcadBlock() {
            if (!IsSingleItemSelected) return;
            var acad = _designApplicationManager.FindCompatibleDesignApplication(SelectedContent.DocumentType) as AcadDesignApplication;
            DialogPresenter.ShowDialog(new ContentVersionSelectorViewModel(acad, _contentFileProvider, SelectedContent, "Blocks"), Window);
        }

        /// <summary>
        /// Gives the chosen content its original preview image back and searches again.
        /// </summary>
        private async Task RevertPreviewImageAsync() {
            if (!IsSingleItemSelected) return;
            await Contents.RevertToOriginalPreviewImageAsync(SelectedContent.ContentId);
            await SearchContentAsync(); //Reload search from where we last was...
        }

        /// <summary>
        /// Runs a load of the results unless one runs or the selection is being updated; a failure is reported.
        /// </summary>
        private async void RunLoading(Func<Task> load, string what) {
            if (_updateSelectionContentInProgress || _loadingSearchContent) return;
            _loadingSearchContent = true;
            try {
                await load();
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, what);
            }
            finally {
                _loadingSearchContent = false;
            }
        }

        /// <summary>
        /// Deletes what the delete dialog chose of the content: all its versions (the content goes off the results), or
        /// the versions the dialog took out of its copy of the content (they go off the content's files).
        /// </summary>
        internal async Task DeleteVersionsAsync(Content content, DeleteContentViewModel choice) {
            try {
                if (choice.DeleteAllVersions) {
                    await Contents.DeleteAsync(content.ContentId);
                    _contentItems.Remove(_contentItems.FirstOrDefault(item => item.Data == content));
                    ClearSelectedContentItems();
                    return;
                }

                var kept = choice.Content.ContentFiles.Select(contentFile => contentFile.Version).ToList();
                var versions = content.ContentFiles.Select(contentFile => contentFile.Version).Where(v => !kept.Contains(v)).Distinct().ToList();
                if (versions.Count == 0) return;
                await Contents.DeleteAsync(content.ContentId, string.Join(",", versions));
                content.ContentFiles.RemoveAll(contentFile => versions.Contains(contentFile.Version));
            }
            catch (Exception ex) {
                ExceptionHandler?.Handle(ex, "deleting the content");
            }
        }
    }
}
