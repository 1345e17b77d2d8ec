// The other half of FilterContentViewModel: its constructor, the design application it
// reads on initialization, and the content search built from its filters and sent through the content client
// (what the search screen asks the filter pane for).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class FilterContentViewModel
    {
        public FilterContentViewModel(IDesignApplicationManager designApplicationManager,
            ITagSelectorViewModel tagSelectorViewModel,
            ILibrarySelectorViewModel librarySelectorViewModel,
            IRevitCategorySelectorViewModel revitCategorySelectorViewModel,
            IRevitFamilyHostSelectorViewModel revitFamilyHostSelectorViewModel,
            IFileExtensionSelectorViewModel fileExtensionSelectorViewModel,
            IAcadCategorySelectorViewModel acadCategorySelectorViewModel,
            DisplayUnitSelectorViewModel displayUnitSelectorViewModel,
            FileVersionSelectorViewModel fileVersionSelectorViewModel)
        {
            _designApplicationManager = designApplicationManager;
            this.tagSelectorViewModel = tagSelectorViewModel;
            this.librarySelectorViewModel = librarySelectorViewModel;
            this.revitCategorySelectorViewModel = revitCategorySelectorViewModel;
            this.revitFamilyHostSelectorViewModel = revitFamilyHostSelectorViewModel;
            this.fileExtensionSelectorViewModel = fileExtensionSelectorViewModel;
            this.acadCategorySelectorViewModel = acadCategorySelectorViewModel;
            DisplayUnitSelectorViewModel = displayUnitSelectorViewModel;
            FileVersionSelectorViewModel = fileVersionSelectorViewModel;

            applyFiltersCommand = new RelayCommand(ApplyFilters);
            clearFiltersCommand = new RelayCommand(ClearFilters);
            clearAndApplyFiltersCommand = new RelayCommand(ClearAndAppleFilters);
        }

        /// <summary>
        /// Takes whether the selected design application is Revit or AutoCAD.
        /// </summary>
        private Task SetCurrentDesignApplicationAsync()
        {
            IsCurrentDesignApplicationRevit = _designApplicationManager.IsSelectedDesignApplicationRevit;
            IsCurrentDesignApplicationAcad = _designApplicationManager.IsSelectedDesignApplicationAcad;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The content search for the given text narrowed by the filters set in the pane: the checked items of each
        /// picker (none checked: not narrowed), the Revit/AutoCAD-only toggles, the rating, the dates, the authors and
        /// the sort, the file version chosen (0: none).
        /// </summary>
        public SearchContentRequest CreateSearchRequest(string query)
        {
            return new SearchContentRequest
            {
                Name = query,
                LibraryIds = LibrarySelectorViewModel.CheckedDataItems.Select(l => l.Id).ToList(),
                TagIds = TagSelectorViewModel.CheckedDataItems.Select(t => t.Id).ToList(),
                NotTagged = FilterContentByNotTagged,
                RevitCategoryIds = RevitCategorySelectorViewModel.CheckedDataItems.Select(c => c.Id).ToList(),
                RevitFamilyHostIds = RevitFamilyHostSelectorViewModel.CheckedDataItems.Select(h => h.Id).ToList(),
                FileExtensionIds = FileExtensionSelectorViewModel.CheckedDataItems.Select(e => e.Id).ToList(),
                DisplayUnits = DisplayUnitSelectorViewModel.CheckedDataItems.Select(u => (DisplayUnit)u.Id).ToList(),
                AcadCategoryIds = AcadCategorySelectorViewModel.CheckedDataItems.Select(c => c.Id).ToList(),
                FileVersion = FileVersionSelectorViewModel.SelectedFileVersion,
                OnlyRevitContent = OnlyRevitContent,
                OnlyAcadContent = OnlyAcadContent,
                MinAvgRating = MinAvgRating,
                AddedStartDate = AddedStartDate,
                AddedEndDate = AddedEndDate,
                UpdatedStartDate = UpdatedStartDate,
                UpdatedEndDate = UpdatedEndDate,
                AddedBy = string.IsNullOrWhiteSpace(AddedBy) ? null : AddedBy,
                UpdatedBy = string.IsNullOrWhiteSpace(UpdatedBy) ? null : UpdatedBy,
                SortBy = SortBy,
                SortDirection = SortDirection
            };
        }

        /// <summary>
        /// Searches the contents for the given text with the pane's filters (the content client's search) and
        /// returns what was found; nothing found gives an empty list.
        /// </summary>
        public async Task<List<Content>> SearchAsync(string query)
        {
            var response = await Contents.SearchAsync(CreateSearchRequest(query));
            return response?.Contents ?? new List<Content>();
        }
    }
}
