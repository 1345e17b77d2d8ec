// The other half of SearchBarViewModel: its constructor and the members its view
// (SearchBarView) calls: clear the query, suggestions while typing, take the highlighted suggestion, search.
using System;
using System.Threading.Tasks;
using System.Windows.Data;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class SearchBarViewModel
    {
        /// <summary>
        /// How many recent searches are kept.
        /// </summary>
        private const int RecentSearchesCapacity = 5;

        public SearchBarViewModel(IContentClient contentClient, ILibrarySelectorViewModel librarySelectorViewModel)
        {
            _contentClient = contentClient;
            LibrarySelectorViewModel = librarySelectorViewModel;
            _recentlySearchedItems = new System.Collections.Generic.List<SearchSuggestionItem>();
            SearchSuggestionItems = new ObservableRangeCollection<SearchSuggestionItem> { Capacity = RecentSearchesCapacity };
            SearchSuggestionView = CollectionViewSource.GetDefaultView(SearchSuggestionItems);
            SearchContentCommand = new RelayCommand(() => PerformSearch(false));
        }

        /// <summary>
        /// True when the query has text to search for.
        /// </summary>
        public bool IsValidSearchQuery()
        {
            return !string.IsNullOrWhiteSpace(Query);
        }

        /// <summary>
        /// Empties the query and shows the recent searches.
        /// </summary>
        public void ClearSearchQuery()
        {
            Query = string.Empty;
            GetSearchSuggestions();
        }

        /// <summary>
        /// Fills the suggestions for the query (see SuggestAsync) and shows them; a failed lookup is logged.
        /// </summary>
        public async void GetSearchSuggestions()
        {
            try
            {
                await SuggestAsync();
                IsSuggestionVisible = true;
            }
            catch (Exception e)
            {
                ExceptionHandler?.Log(e, "suggesting contents");
            }
        }

        /// <summary>
        /// Takes the highlighted suggestion (if any) as the query: it becomes a recent search and is announced
        /// through SearchSuggestedItemSelected.
        /// </summary>
        public void PopulateSearchQueryFromSuggestionPopup()
        {
            if (!(SearchSuggestionView?.CurrentItem is SearchSuggestionItem item))
                return;

            Query = item.Value?.ToString() ?? item.Name;
            SearchSuggested(item);
            SearchSuggestedItemSelected?.Invoke(this, item);
        }

        /// <summary>
        /// Hides the suggestions and asks for a search (OnSearch) of the query, or of nothing when isEmptySearch.
        /// </summary>
        public Task PerformSearch(bool isEmptySearch)
        {
            SearchContent();
            OnSearch?.Invoke(this, isEmptySearch ? string.Empty : Query);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the suggestion list.
        /// </summary>
        private void CloseSuggestions()
        {
            IsSuggestionVisible = false;
        }
    }
}
