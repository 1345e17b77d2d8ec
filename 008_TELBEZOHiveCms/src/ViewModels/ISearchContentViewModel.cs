/*
 * Contract for the main content search screen. It covers the result and suggestion collections,
 * the filter view model with an applied-filter count and label, and layout and hover-preview
 * settings. It adds commands to delete, load more, rename AutoCAD blocks and change layout, and
 * options that tie searching to the current design application. Searches run through
 * SearchContentAsync or from a SavedSearch.
 */
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.SharedProps.Acad.Controls;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial interface ISearchContentViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool EnlargePreviewOnMouseHover { get; set; }

        /// <summary>
        /// This is an integer size that pairs with EnlargePreviewOnMouseHover above.
        /// </summary>
        int PreviewImageSizeOnMouseHover { get; set; }

        IDesignApplicationManager DesignApplicationManager { get; }

        ICommand ChangeViewLayoutCommand { get; }

        ObservableRangeCollection<ContentItem> ContentItems { get; }

        ObservableRangeCollection<SearchSuggestionItem> ContentSuggestions { get; }

        ICommand DeleteContentsCommand { get; }

        IFilterContentViewModel FilterContentViewModel { get; }

        ICommand LoadMoreContentCommand { get; }

        ViewLayout ActiveViewLayout { get; set; }

        int AppliedFilterCount { get; set; }

        bool CanLoadMoreContent { get; set; }

        bool IsMultipleItemsSelected { get; set; }

        ContentDetailsViewModel ContentDetailsViewModel { get;  }

        string AppliedFilterLabel { get; set; }

        bool ContentFoundOnInitialSearch { get; set; }

        bool IsSearchPerformedAtLeastOne { get; set; }

        bool AutoFilterVersionByCurrentDesignApplication { get; set; }

        bool AutoUpdateSearchByDesignApplication { get; set; }

        /// <summary>
        /// SaveSearch takes no arguments, so it must work from the view model's current state.
        /// ExecuteSavedSearchAsync replays a SavedSearch.
        /// </summary>
        void SaveSearch();

        Task ExecuteSavedSearchAsync(SavedSearch savedSearch);

        Task SearchContentAsync();

        Task<List<string>> GetContentActualPath(Content content);

        ICommand RenameAcadBlockContentCommand { get; }

        bool IsNewSearch { get; set; }
    }
}
