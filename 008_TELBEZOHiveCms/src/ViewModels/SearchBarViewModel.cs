/*
 * Backs a search box with a suggestion list. For a blank query, SuggestAsync shows only recent
 * searches; otherwise it shows content names from the content client, filtered to the checked
 * libraries. Picking a suggestion moves it to the front of the recent-search list, which is
 * trimmed to the suggestion collection's capacity. Both search paths then call CloseSuggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using System.ComponentModel;

using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class SearchBarViewModel : ViewModelBase, ISearchBarViewModel
    {
        /// <summary>
        /// Recent searches, newest first, all stored as RecentSearch items and never longer than
        /// SearchSuggestionItems.Capacity.
        /// </summary>
        private readonly List<SearchSuggestionItem> _recentlySearchedItems;
        private readonly IRevitCategoryCache _revitCategoryCache;
        private readonly IContentClient _contentClient;
        private readonly ITagCache _tagCache;

        private bool _isSuggestionVisible;
        private string _searchQuery;

        public ICommand SearchContentCommand { get; }
        public event EventHandler<string> OnSearch;
        public event EventHandler<SearchSuggestionItem> SearchSuggestedItemSelected;

        public ILibrarySelectorViewModel LibrarySelectorViewModel { get; }
        public ICollectionView SearchSuggestionView { get; }
        public bool IsSuggestionVisible { get => _isSuggestionVisible; set => SetProperty(ref _isSuggestionVisible, value); }
        public string Query { get => _searchQuery; set => SetProperty(ref _searchQuery, value); }

        private ObservableRangeCollection<SearchSuggestionItem> SearchSuggestionItems { get; }

        public void SearchContent()
        {
            CloseSuggestions();
        }

        public void SearchSuggested(SearchSuggestionItem searchSuggestionItem)
        {
            AddToRecentlySearchedItem(searchSuggestionItem);
            CloseSuggestions();
        }

        public async Task SuggestAsync()
        {
            // The list is reset to recent searches first, so a blank query returns with only those
            // showing.
            SearchSuggestionItems.Reset(_recentlySearchedItems);
            if (string.IsNullOrWhiteSpace(Query))
            {
                return;
            }

            var querySearch = new SearchContentRequest
            {
                Name = Query,
                LibraryIds = LibrarySelectorViewModel?.CheckedDataItems.Select(l => l.Id).ToList()
            };
            // A null response counts as no matches, so the next reset empties the list rather than
            // keeping the recent searches.
            var contents = (await _contentClient.SuggestAsync(querySearch))?.Contents ?? new List<Content>();
            // Each content's name serves as both the shown name and the value.
            SearchSuggestionItems.Reset(contents.Select(x => new SearchSuggestionItem(x.Name, SearchSuggestionType.Content, x.Name)));
        }

        private void AddToRecentlySearchedItem(SearchSuggestionItem searchSuggestionItem)
        {
            // The item is removed from the recent list before reinsertion, so a repeated pick
            // moves to the front.
            if (SearchSuggestionItems.Contains(searchSuggestionItem))
            {
                _recentlySearchedItems.Remove(searchSuggestionItem);
            }

            _recentlySearchedItems.Insert(0, new SearchSuggestionItem(searchSuggestionItem.Name, SearchSuggestionType.RecentSearch, searchSuggestionItem.Value));
            // For example, with a capacity of 5 and 6 recent items, RemoveRange(5, 1) drops the
            // oldest one.
            if(_recentlySearchedItems.Count > SearchSuggestionItems.Capacity)
            {
                _recentlySearchedItems.RemoveRange(SearchSuggestionItems.Capacity, _recentlySearchedItems.Count - SearchSuggestionItems.Capacity);
            }
        }
    }
}
