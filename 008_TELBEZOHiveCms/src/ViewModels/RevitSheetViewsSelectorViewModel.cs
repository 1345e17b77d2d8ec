/*
 * Lets the user choose which Revit view names to put on a sheet's viewports. InitializeViewNames
 * stores the viewports and asks the reader for the names of each viewport's referenced view,
 * sorted by id. FilterViewNames repeats that lookup, narrowed by ViewNameFilter when it has text.
 * The two commands write names onto the viewports: LoadSelectedViews uses the ticked items and
 * LoadAllViews uses every name the current filter yields, and both recount TotalSheetViews.
 * InitializeViewNames has to run first, because the other methods read Viewports.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Revit;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class RevitSheetViewsSelectorViewModel : ViewModelBase, IRevitSheetViewsSelectorViewModel
    {
        private readonly int _revitVersion;
        private readonly IApplicationState _app;
        private readonly ICommand _loadSelectedViewsCommand;
        private readonly ICommand _loadAllViewsCommand;

        private string _viewNameFilter;
        private int _totalSheetViews;
        /// <summary>
        /// Starts true, and the LoadSpecificViews setter below does not store what it is given.
        /// </summary>
        private bool _loadSpecificViews = true;
        private readonly ObservableRangeCollection<SelectableNamedIdItem> _viewNames;
        /// <summary>
        /// Null until InitializeViewNames assigns it; FilterViewNames and both load methods
        /// enumerate it.
        /// </summary>
        public List<RevitElementData> Viewports;
        private bool _showScroller;
        private bool _showLoader;

        public RevitSheetViewsSelectorViewModel(IApplicationState app, int revitVersion)
        {
            _app = app;
            _revitVersion = revitVersion;
            _viewNames = new ObservableRangeCollection<SelectableNamedIdItem>();
            // Loading names the chosen view on each viewport and ends the dialog as accepted.
            _loadSelectedViewsCommand = new RelayCommand(() => { LoadSelectedViews(); Close(false); });
            _loadAllViewsCommand = new RelayCommand(() => { LoadAllViews(); Close(false); });
        }

        /// <summary>
        /// Whether the list shows that more names are coming; the dialog clears it (and ShowLoader, its busy indicator)
        /// once the filtered list is in.
        /// </summary>
        public bool ShowScroller
        {
            get { return _showScroller; }
            set { SetProperty(ref _showScroller, value); }
        }

        /// <summary>
        /// The viewports listed, as the dialog watches them (it lists the view names again when they change); filled by
        /// InitializeViewNames.
        /// </summary>
        public ObservableRangeCollection<RevitElementData> RevitSheetVieEntities { get; } = new ObservableRangeCollection<RevitElementData>();

        public bool ShowLoader
        {
            get { return _showLoader; }
            set { SetProperty(ref _showLoader, value); }
        }

        public ICommand LoadSelectedViewsCommand
        {
            get
            {
                return _loadSelectedViewsCommand;
            }
        }

        public ICommand LoadAllViewsCommand
        {
            get
            {
                return _loadAllViewsCommand;
            }
        }

        public string ViewNameFilter
        {
            get
            {
                return _viewNameFilter;
            }

            set
            {
                _viewNameFilter = value;

                SendPropertyChanged(nameof(ViewNameFilter));
            }
        }

        public int TotalSheetViews
        {
            get
            {
                return _totalSheetViews;
            }

            set
            {
                _totalSheetViews = value;

                SendPropertyChanged(nameof(TotalSheetViews));
            }
        }

        public bool LoadSpecificViews
        {
            get
            {
                return _loadSpecificViews;
            }

            private set
            {
                // HACK: Required because we're sharing an IRevitSheetViewsSelectorViewModel interface with Revit.
            }
        }

        public ObservableRangeCollection<SelectableNamedIdItem> ViewNames
        {
            get
            {
                return _viewNames;
            }
        }

        internal IEnumerable<int> SelectedViewIds
        {
            get
            {
                // A deferred query, so each enumeration reflects the ticks in ViewNames at that
                // moment.
                return _viewNames.Where(i => i.IsSelected).Select(i => i.Id);
            }
        }

        public async Task InitializeViewNames(List<RevitElementData> viewports)
        {
            Viewports = viewports;
            RevitSheetVieEntities.Reset(viewports);

            // One id per viewport, passed to the reader as is; two viewports showing view 12 give
            // ids 12 and 12.
            var viewIds = viewports.Select(viewport => viewport.FileData.ReferencedViewId);

            // Names are appended to ViewNames without clearing it first.
            ViewNames.AddRange((await _app.RevitSheetsFileReader.GetViewNamesAsync(viewIds)).OrderBy(i => i.Id));
        }

        public async Task FilterViewNames()
        {
            // Cleared before the await, so the bound list stays empty until the reader's result
            // arrives.
            ViewNames.Clear();

            SelectableNamedIdItem[] filteredViewNames;

            var viewIds = Viewports.Select(viewport => viewport.FileData.ReferencedViewId);

            // A null or empty filter falls back to the unfiltered names, the same test as
            // string.IsNullOrEmpty.
            if (null != _viewNameFilter && 0 != _viewNameFilter.Length)
            {
                filteredViewNames = await _app.RevitSheetsFileReader.FilterViewNamesAsync(viewIds, _viewNameFilter);
            }
            else
            {
                filteredViewNames = await _app.RevitSheetsFileReader.GetViewNamesAsync(viewIds);
            }

            ViewNames.AddRange(filteredViewNames.OrderBy(i => i.Id));
        }

        private void LoadAllViews()
        {
            var viewIds = Viewports.Select(viewport => viewport.FileData.ReferencedViewId);

            // Every tick is cleared, so after this command SelectedViewIds yields nothing.
            foreach (var item in ViewNames)
            {
                item.IsSelected = false;
            }

            SelectableNamedIdItem[] filteredViewNames = null;

            if (null != _viewNameFilter && 0 != _viewNameFilter.Length)
            {
                // The synchronous command waits on the reader with GetAwaiter().GetResult(), so a
                // reader exception surfaces as itself rather than wrapped in an
                // AggregateException.
                filteredViewNames = _app.RevitSheetsFileReader.FilterViewNamesAsync(viewIds, _viewNameFilter).GetAwaiter().GetResult();
            }
            else
            {
                filteredViewNames = _app.RevitSheetsFileReader.GetViewNamesAsync(viewIds).GetAwaiter().GetResult();
            }

            // Reset so that it ends as the number of viewports that received a name in this pass.
            TotalSheetViews = 0;

            foreach (var viewport in Viewports)
            {
                // For viewports on views 5, 7 and 9, with the filter yielding names for 5 and 9,
                // views 5 and 9 get names and 7 keeps its old one, leaving TotalSheetViews at 2.
                var viewName = filteredViewNames.FirstOrDefault(i => i.Id == viewport.FileData.ReferencedViewId);

                if (null == viewName)
                {
                    continue;
                }

                viewport.RevitLoadSheetView = viewName.Name;
                // The same name goes both to RevitLoadSheetView and to the viewport record's
                // ViewName.
                viewport.RevitSheetViewport.ViewName = viewport.RevitLoadSheetView;

                TotalSheetViews++;
            }
        }


        private void LoadSelectedViews()
        {
            // Deferred, so the ticked set is scanned again for each viewport in the loop below.
            var selectedItems = ViewNames.Where(i => i.IsSelected);

            TotalSheetViews = 0;

            foreach (var viewport in this.Viewports)
            {
                // A viewport with no ticked name keeps its earlier view name and is not counted.
                var comparisonItem = selectedItems.FirstOrDefault(i => viewport.FileData.ReferencedViewId == i.Id);

                if (null != comparisonItem)
                {
                    viewport.RevitLoadSheetView = comparisonItem.Name;
                    viewport.RevitSheetViewport.ViewName = viewport.RevitLoadSheetView;

                    TotalSheetViews++;
                }
            }
        }
    }
}
