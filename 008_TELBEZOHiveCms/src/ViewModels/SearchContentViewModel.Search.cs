// The third piece of SearchContentViewModel (issue 17, slice Search): its constructor (the services and commands its
// two first-commit pieces use), the selection, the search text of the search bar, and the deletion of one content's
// versions chosen in the delete dialog.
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
            ISearchBarViewModel searchBarViewModel, IEventHub eventHub) {
            _contentOpener = contentOpener;
            _designApplicationManager = designApplicationManager;
            _filterContentViewModel = filterContentViewModel;
            _contentDetailsViewModel = contentDetailsViewModel;
            _searchPageId = Guid.NewGuid();
            _contentItems = new ObservableRangeCollection<ContentItem>();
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
