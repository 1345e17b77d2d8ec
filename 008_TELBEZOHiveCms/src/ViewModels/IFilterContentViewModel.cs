/*
 * Declares the search filter pane: pickers for tags, libraries, Revit categories, Revit family
 * hosts, file extensions and AutoCAD categories, plus rating, date range, author, pin, untagged
 * and Revit or AutoCAD only filters and a sort order. Apply, clear, and clear-and-apply commands
 * act on them, and FiltersApplied and OnClearFilters tell listeners. CreateSearchRequest combines
 * a query with the filters into a SearchContentRequest, and SearchAsync runs it.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using System;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IFilterContentViewModel : IViewModelBase
    {
        event EventHandler FiltersApplied;
        ITagSelectorViewModel TagSelectorViewModel { get; }
        ILibrarySelectorViewModel LibrarySelectorViewModel { get; }
        IRevitCategorySelectorViewModel RevitCategorySelectorViewModel { get; }
        IRevitFamilyHostSelectorViewModel RevitFamilyHostSelectorViewModel { get; }
        ICommand ApplyFiltersCommand { get; }
        ICommand ClearFiltersCommand { get; }
        ICommand ClearAndApplyFiltersCommand { get; }
        int? MinAvgRating { get; set; }
        bool OnlyRevitContent { get; set; }
        bool IsPinned { get; set; }
        DateTime? AddedStartDate { get; set; }
        DateTime? AddedEndDate { get; set; }
        DateTime? UpdatedStartDate { get; set; }
        DateTime? UpdatedEndDate { get; set; }
        string AddedBy { get; set; }
        string UpdatedBy { get; set; }
        bool IsVisible { get; set; }
        Shared.Models.SortContentBy SortBy { get; set; }
        /// <summary>
        /// SortDirection has only a getter, so callers set the sort through SortBy alone.
        /// </summary>
        Shared.Models.SortDirection SortDirection { get; }
        IFileExtensionSelectorViewModel FileExtensionSelectorViewModel { get; }

        void SetSelectedFileVersion();

        int GetAppliedFilterCount();
        event EventHandler OnClearFilters;
        void ClearFilters();
        /// <summary>
        /// A nullable file version that SetSelectedFileVersion works with; null holds no version.
        /// </summary>
        int? PreSelectedFileVersion { get; set; }


        IAcadCategorySelectorViewModel AcadCategorySelectorViewModel { get; }
        bool OnlyAcadContent { get; set; }
        /// <summary>
        /// Both flags are settable, so the owner keeps them in step with the current design
        /// application.
        /// </summary>
        bool IsCurrentDesignApplicationAcad { get; set; }
        bool IsCurrentDesignApplicationRevit { get; set; }

        bool FilterContentByNotTagged { get; set; }

        /// <summary>
        /// The content search for the given text narrowed by the pane's filters (what the search screen sends).
        /// </summary>
        SearchContentRequest CreateSearchRequest(string query);

        /// <summary>
        /// Runs that search through the content client and returns the contents found.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<Shared.Models.Content>> SearchAsync(string query);
    }
}
