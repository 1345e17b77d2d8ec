/*
 * Contract for a search bar: a Query, suggestions loaded by SuggestAsync and exposed through
 * SearchSuggestionView with a visibility flag, and events for a submitted search and a chosen
 * suggestion.
 */
using TELBEZO.Hive.Cms.Models;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ISearchBarViewModel
    {
        event EventHandler<string> OnSearch;
        event EventHandler<SearchSuggestionItem> SearchSuggestedItemSelected;

        ICollectionView SearchSuggestionView { get; }

        bool IsSuggestionVisible { get; set; }

        string Query { get; set; }

        void SearchContent();

        void SearchSuggested(SearchSuggestionItem searchSuggestionItem);

        Task SuggestAsync();
    }
}
