/*
 * Holds the state of a content filter panel: rating, added and updated date ranges, author names,
 * sort order, and a set of child selector view models for tags, libraries, categories, family
 * hosts, file extensions, file versions and display units. InitializeViewModelAsync sets things up
 * in a fixed order. It waits briefly, reads the current design application, copies it into the
 * Revit-only and Acad-only flags, and applies any preselected file version. It then starts the
 * child selector initializations together and builds the sort options. GetAppliedFilterCount
 * totals what is currently set. ClearFilters resets only the Revit or Acad selectors. ApplyFilters
 * and ClearAndAppleFilters just raise events for subscribers to act on.
 */
namespace TELBEZO.Hive.Cms.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using TELBEZO.Hive.Cms.DesignApplication;
    using TELBEZO.Hive.Cms.Models;
    using TELBEZO.Hive.Cms.Properties;
    using TELBEZO.Hive.Cms.Shared.Models;
    using TELBEZO.Hive.Cms.UI.Shared.Models;

    public partial class FilterContentViewModel : ViewModelBase, IFilterContentViewModel
    {
        private readonly IDesignApplicationManager _designApplicationManager;

        private readonly ITagSelectorViewModel tagSelectorViewModel;

        private readonly ILibrarySelectorViewModel librarySelectorViewModel;

        private readonly IRevitCategorySelectorViewModel revitCategorySelectorViewModel;

        private readonly IRevitFamilyHostSelectorViewModel revitFamilyHostSelectorViewModel;

        private readonly IFileExtensionSelectorViewModel fileExtensionSelectorViewModel;

        private readonly ICommand applyFiltersCommand;

        private readonly ICommand clearFiltersCommand;

        private readonly ICommand clearAndApplyFiltersCommand;

        /// <summary>
        /// Filled only by PopulateSortByItems at the end of initialization, so it is null before
        /// that.
        /// </summary>
        private List<SortContentByItem> sortByItems;

        private string _addedBy;

        private DateTime? _addedEndDate;

        private DateTime? _addedStartDate;

        /// <summary>
        /// Only stored here; no method in this class reads it.
        /// </summary>
        private bool _isAdvancedFiltersExpanded;

        private bool _isPinned;

        private bool _isRevitFiltersExpanded;

        /// <summary>
        /// Cleared by Hide, which Close calls; no method in this class sets it back to true.
        /// </summary>
        private bool _isVisible;

        private int? _minAvgRating;

        private bool _onlyRevitContent;

        private bool _onlyAcadContent;

        private SortContentBy _sortBy;

        private string _updatedBy;

        private DateTime? _updatedEndDate;

        private DateTime? _updatedStartDate;

        /// <summary>
        /// A nullable file version that SetSelectedFileVersion copies into the file version
        /// selector. Null means nothing is preselected, and the selector keeps its own value.
        /// </summary>
        private int? _preSelectedFileVersion = null;

        /// <summary>
        /// Private backing delegate for FiltersApplied, so ApplyFilters can read and invoke it
        /// directly.
        /// </summary>
        private EventHandler filtersApplied;

        /// <summary>
        /// Private backing delegate for OnClearFilters, invoked by ClearAndAppleFilters.
        /// </summary>
        private EventHandler onClearFilters;

        private bool _isCurrentDesignApplicationRevit;

        private bool _filterByNotTagged = false;

        /// <summary>
        /// Only stored and exposed through CanFilterContentByNotTagged; nothing in this class
        /// changes it.
        /// </summary>
        private bool _canFilterContentByNotTagged = false;

        private readonly IAcadCategorySelectorViewModel acadCategorySelectorViewModel;

        private bool _isCurrentDesignApplicationAcad;

        public ITagSelectorViewModel TagSelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tagSelectorViewModel;
            }
        }
        public ILibrarySelectorViewModel LibrarySelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.librarySelectorViewModel;
            }
        }
        public IRevitCategorySelectorViewModel RevitCategorySelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.revitCategorySelectorViewModel;
            }
        }
        public IRevitFamilyHostSelectorViewModel RevitFamilyHostSelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.revitFamilyHostSelectorViewModel;
            }
        }
        public IFileExtensionSelectorViewModel FileExtensionSelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fileExtensionSelectorViewModel;
            }
        }
        public FileVersionSelectorViewModel FileVersionSelectorViewModel { get; }

        public DisplayUnitSelectorViewModel DisplayUnitSelectorViewModel { get; }

        public ICommand ApplyFiltersCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.applyFiltersCommand;
            }
        }
        public ICommand ClearFiltersCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.clearFiltersCommand;
            }
        }
        public ICommand ClearAndApplyFiltersCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.clearAndApplyFiltersCommand;
            }
        }
        public int? MinAvgRating
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._minAvgRating;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._minAvgRating = value;
                // Null means no rating filter; any value, even 0, adds one to
                // GetAppliedFilterCount.
                this.OnPropertyChanged(nameof(this.MinAvgRating));
            }
        }
        public int? PreSelectedFileVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._preSelectedFileVersion;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._preSelectedFileVersion = value;
                // Setting this does not push the value into the file version selector; that
                // happens only when SetSelectedFileVersion runs.
                this.OnPropertyChanged(nameof(this.PreSelectedFileVersion));
            }
        }
        public List<SortContentByItem> SortByItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.sortByItems;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.sortByItems = value;
                this.OnPropertyChanged(nameof(this.SortByItems));
            }
        }
        public SortContentBy SortBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._sortBy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._sortBy = value;
                this.OnPropertyChanged(nameof(this.SortBy));
            }
        }
        public SortDirection SortDirection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The direction of the sort option chosen (SelectedSortByItem); the default one before any is chosen.
                return this.SelectedSortByItem?.Direction ?? default(SortDirection);
            }
        }

        /// <summary>
        /// The sort option chosen: its field and its direction (two options share a field).
        /// </summary>
        public SortContentByItem SelectedSortByItem
        {
            // Backed by _selectedSortByItem, which is declared after this property.
            get => this._selectedSortByItem;
            set
            {
                this._selectedSortByItem = value;
                // A null selection leaves SortBy unchanged, but SortDirection falls back to its
                // default. For example, after choosing "Rating, Descending" and then null, SortBy
                // stays Rating while SortDirection becomes default(SortDirection).
                if (value != null)
                    this.SortBy = value.Value;
                this.OnPropertyChanged(nameof(this.SelectedSortByItem));
                // SortDirection has no setter and is read from the selected item, so its change
                // must be announced here for bindings to refresh.
                this.OnPropertyChanged(nameof(this.SortDirection));
            }
        }

        private SortContentByItem _selectedSortByItem;
        public bool OnlyRevitContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._onlyRevitContent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._onlyRevitContent = value;
                this.OnPropertyChanged(nameof(this.OnlyRevitContent));
            }
        }
        public bool OnlyAcadContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._onlyAcadContent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._onlyAcadContent = value;
                this.OnPropertyChanged(nameof(this.OnlyAcadContent));
            }
        }
        public bool IsPinned
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isPinned;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isPinned = value;
                this.OnPropertyChanged(nameof(this.IsPinned));
            }
        }
        public DateTime? AddedStartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._addedStartDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._addedStartDate = value;
                this.OnPropertyChanged(nameof(this.AddedStartDate));
            }
        }
        public DateTime? AddedEndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._addedEndDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._addedEndDate = value;
                this.OnPropertyChanged(nameof(this.AddedEndDate));
            }
        }
        public DateTime? UpdatedStartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._updatedStartDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._updatedStartDate = value;
                this.OnPropertyChanged(nameof(this.UpdatedStartDate));
            }
        }
        public DateTime? UpdatedEndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._updatedEndDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._updatedEndDate = value;
                this.OnPropertyChanged(nameof(this.UpdatedEndDate));
            }
        }
        public string AddedBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._addedBy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._addedBy = value;
                this.OnPropertyChanged(nameof(this.AddedBy));
            }
        }
        public string UpdatedBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._updatedBy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._updatedBy = value;
                this.OnPropertyChanged(nameof(this.UpdatedBy));
            }
        }
        public bool IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isVisible = value;
                this.OnPropertyChanged(nameof(this.IsVisible));
            }
        }

        /// <summary>
        /// Explicit add and remove over a private field, so ApplyFilters can invoke the delegate
        /// directly.
        /// </summary>
        public event EventHandler FiltersApplied
        {
            add
            {
                this.filtersApplied += value;
            }
            remove
            {
                this.filtersApplied -= value;
            }
        }

        public event EventHandler OnClearFilters
        {
            add
            {
                this.onClearFilters += value;
            }
            remove
            {
                this.onClearFilters -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async override Task InitializeViewModelAsync()
        {
            // Need to wait here, otherwise the settings return 0
            await Task.Delay(100);
            // Show what we have in the settings
            await SetCurrentDesignApplicationAsync();

            // These write the backing fields directly, so no property-changed notification is
            // raised for OnlyRevitContent or OnlyAcadContent. They are copied only after
            // SetCurrentDesignApplicationAsync has completed.
            this._onlyRevitContent = this.IsCurrentDesignApplicationRevit;
            this._onlyAcadContent = this.IsCurrentDesignApplicationAcad; // without the bracketed clause (the DesignApplicationType.Acad2011_32bit, ... checks), which never changes the result

            // set the select file version
            this.SetSelectedFileVersion();

            // The six selector initializations are started before any is awaited, so they run
            // concurrently.
            var tagTask = this.tagSelectorViewModel.InitializeViewModelAsync();
            var libraryTask = this.librarySelectorViewModel.InitializeViewModelAsync();
            var revitCategoryTask = this.revitCategorySelectorViewModel.InitializeViewModelAsync();
            var revitFamilyHostTask = this.revitFamilyHostSelectorViewModel.InitializeViewModelAsync();
            var fileExtensionTask = this.fileExtensionSelectorViewModel.InitializeViewModelAsync();
            var acadCategoryTask = this.acadCategorySelectorViewModel.InitializeViewModelAsync();

            // They are awaited one after another. If an earlier task throws, the exception leaves
            // this method, and the later tasks are not awaited here.
            await tagTask;
            await libraryTask;
            await revitCategoryTask;
            await revitFamilyHostTask;
            await fileExtensionTask;
            await acadCategoryTask;

            // Must come after fileExtensionTask has finished, because the file version selector
            // receives the file extension selector's Cache before it initializes itself.
            this.FileVersionSelectorViewModel.FileExtensions = this.FileExtensionSelectorViewModel.Cache;
            await this.FileVersionSelectorViewModel.InitializeViewModelAsync();

            // Runs last, so SortByItems stays null until every selector has loaded.
            this.PopulateSortByItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedFileVersion()
        {
            // Only a set value is applied. Null leaves whatever the file version selector already
            // holds.
            if (this._preSelectedFileVersion.HasValue)
            {
                this.FileVersionSelectorViewModel.SelectedFileVersion = this._preSelectedFileVersion.Value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearFilters()
        {
            // Revit filters are kept only when the current application is Revit and
            // OnlyRevitContent is on. For example, in Revit with OnlyRevitContent true they
            // survive; in Revit with it false, or in any other application, they are cleared.
            if (!this.IsCurrentDesignApplicationRevit || !this.OnlyRevitContent)
            {
                this.ClearRevitFilters();
            }

            // The same rule for Acad: the Acad filters survive only when the current application
            // is Acad and OnlyAcadContent is on.
            if (!this.IsCurrentDesignApplicationAcad || !this.OnlyAcadContent)
            {
                this.ClearAcadFilters();
            }
        }

        /// <summary>
        /// Resets the Revit category, family host and file extension selections, and sets the file
        /// version to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearRevitFilters()
        {
            this.RevitCategorySelectorViewModel.DeselectAll();
            this.RevitFamilyHostSelectorViewModel.DeselectAll();
            this.FileExtensionSelectorViewModel.DeselectAll();
            // A file version of 0 counts as no version selected, because GetAppliedFilterCount
            // only counts values above 0.
            this.FileVersionSelectorViewModel.SelectedFileVersion = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearAcadFilters()
        {
            // Resets the Acad category and file extension selections, the file version, and the
            // not-tagged flag. The file extension and file version are also reset by
            // ClearRevitFilters.
            this.AcadCategorySelectorViewModel.DeselectAll();
            this.FileExtensionSelectorViewModel.DeselectAll();
            this.FileVersionSelectorViewModel.SelectedFileVersion = 0;

            // Goes through the property, so the property-changed notification for
            // FilterContentByNotTagged is raised.
            this.FilterContentByNotTagged = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAppliedFilterCount()
        {
            // Adds one for each set scalar filter and one for each checked item in the selectors.
            // For example, a minimum rating of 3, an AddedBy of "x", two checked tags and file
            // version 5 give 1 + 1 + 2 + 1 = 5.
            var filterCount = 0;

            // filters
            if (this.MinAvgRating.HasValue) { filterCount++; }

            // advanced filters
            if (this.AddedStartDate.HasValue)
            {
                // A date equal to today's date at midnight (DateTime.Now.Date) is not counted. A
                // date carrying any time of day other than midnight is counted, even when it falls
                // on today.
                if (this.AddedStartDate.Value != DateTime.Now.Date)
                {
                    filterCount++;
                }
            }
            if (this.AddedEndDate.HasValue)
            {
                if (this.AddedEndDate.Value != DateTime.Now.Date)
                {
                    filterCount++;
                }
            }
            if (this.UpdatedStartDate.HasValue)
            {
                if (this.UpdatedStartDate.Value != DateTime.Now.Date)
                {
                    filterCount++;
                }
            }
            if (this.UpdatedEndDate.HasValue)
            {
                if (this.UpdatedEndDate.Value != DateTime.Now.Date)
                {
                    filterCount++;
                }
            }
            // Null, empty, or whitespace-only names are not counted.
            if (!string.IsNullOrWhiteSpace(this.AddedBy)) { filterCount++; }
            if (!string.IsNullOrWhiteSpace(this.UpdatedBy)) { filterCount++; }

            // revit filters
            filterCount += this.TagSelectorViewModel.CheckedItems.Count();
            filterCount += this.LibrarySelectorViewModel.CheckedItems.Count();
            filterCount += this.RevitCategorySelectorViewModel.CheckedItems.Count();
            filterCount += this.RevitFamilyHostSelectorViewModel.CheckedItems.Count();
            filterCount += this.FileExtensionSelectorViewModel.CheckedItems.Count();
            // Only a version above 0 counts; 0 means no version selected.
            if (this.FileVersionSelectorViewModel.SelectedFileVersion > 0) { filterCount++; }

            return filterCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Close(bool canceled = false)
        {
            // The canceled argument is not used; closing only hides the panel.
            this.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilters()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            var filtersApplied = this.filtersApplied;
            if (filtersApplied == null)
            {
                return;
            }

            // The event arguments are passed as null, not EventArgs.Empty, so handlers must not
            // read from them.
            filtersApplied(this, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearAndAppleFilters()
        {
            var onClearFilters = this.onClearFilters;
            if (onClearFilters == null)
            {
                return;
            }

            onClearFilters(this, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hide()
        {
            this.IsVisible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateSortByItems()
        {
            // Eight options: added date, updated date and rating each in descending then ascending
            // order, followed by name ascending then descending. No item is selected here, so
            // SortDirection stays at its default until one is chosen.
            this.SortByItems = new List<SortContentByItem>
            {
                new SortContentByItem(SortContentBy.AddedDate, SortDirection.Descending, Texts.SortContentByAddedDateNewestFirstText),
                new SortContentByItem(SortContentBy.AddedDate, SortDirection.Ascending, Texts.SortContentByAddedDateOldestFirstText),
                new SortContentByItem(SortContentBy.UpdatedDate, SortDirection.Descending, Texts.SortContentByUpdatedDateNewestFirstText),
                new SortContentByItem(SortContentBy.UpdatedDate, SortDirection.Ascending, Texts.SortContentByUpdatedDateOldestFirstText),
                new SortContentByItem(SortContentBy.Rating, SortDirection.Descending, Texts.SortContentByRatingHighestFirstText),
                new SortContentByItem(SortContentBy.Rating, SortDirection.Ascending, Texts.SortContentByRatingLowestFirstText),
                new SortContentByItem(SortContentBy.Name, SortDirection.Ascending, Texts.SortContentByNameAscendingText),
                new SortContentByItem(SortContentBy.Name, SortDirection.Descending, Texts.SortContentByNameDescendingText)
            };
        }

        public bool IsCurrentDesignApplicationRevit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isCurrentDesignApplicationRevit;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isCurrentDesignApplicationRevit = value;
                // Nothing in this class sets this property; the initialization only reads it.
                this.OnPropertyChanged(nameof(this.IsCurrentDesignApplicationRevit));
            }
        }
        public bool FilterContentByNotTagged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._filterByNotTagged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._filterByNotTagged = value;
                // Besides any binding, this is reset to false by ClearAcadFilters.
                this.OnPropertyChanged(nameof(this.FilterContentByNotTagged));
            }
        }

        public bool CanFilterContentByNotTagged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._canFilterContentByNotTagged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._canFilterContentByNotTagged = value;
                this.OnPropertyChanged(nameof(this.CanFilterContentByNotTagged));
            }
        }
        public IAcadCategorySelectorViewModel AcadCategorySelectorViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.acadCategorySelectorViewModel;
            }
        }

        public bool IsCurrentDesignApplicationAcad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isCurrentDesignApplicationAcad;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isCurrentDesignApplicationAcad = value;
                this.OnPropertyChanged(nameof(this.IsCurrentDesignApplicationAcad));
            }
        }
    }
}
