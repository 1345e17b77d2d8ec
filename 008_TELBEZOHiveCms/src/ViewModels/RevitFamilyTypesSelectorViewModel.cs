using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Lists the versions of one content family and loads its type names page by page, so the user
    /// can tick the types to bring in.
    /// </summary>
    public class RevitFamilyTypesSelectorViewModel : ViewModelBase, IRevitFamilyTypesSelectorViewModel
    {
        private readonly int _revitVersion;
        private readonly ContentDetails _family;
        private readonly IApplicationState _app;

        /// <summary>
        /// One page of types is reutrned from the API when user clicks Load Revit types
        /// </summary>
        private bool _loadSpecificRevitFamilyTypes;
        /// <summary>
        /// Collection of all Revit Family types for the particular version
        /// , select one or more to load the rfa files into Revit
        /// </summary>
        private readonly ObservableRangeCollection<SelectableNamedItem> _revitFamilyTypes;
        /// <summary>
        /// Collection of content versions (which Revit version) that user can select
        /// Based on what revit development environment user has installed.
        /// </summary>
        private readonly ObservableRangeCollection<ContentFileDetails> _versions;
        /// <summary>
        /// The version that has been and will be selected by the user
        /// </summary>
        private ContentFileDetails _selectedVersion;
        /// <summary>
        /// The command that loads the types of the selected version
        /// </summary>
        private readonly ICommand _loadSelectedRevitFamilyTypes;
        /// <summary>
        /// The command that loads all the types of the selected version
        /// </summary>
        private readonly ICommand _loadAllRevitFamilyTypes;

        private string _familyTypeFilter;
        private int _totalRevitTypes;

        /// <summary>How many type names one request for a page asks for.</summary>
        private const int PageSize = 50;

        /// <summary>
        /// The versions of a family (its details) saved for the given Revit version, the first one chosen; the commands
        /// list the types of the chosen version (one page, or all of them).
        /// </summary>
        public RevitFamilyTypesSelectorViewModel(IApplicationState app, ContentDetails family, int revitVersion)
        {
            _app = app;
            _family = family;
            _revitVersion = revitVersion;
            _revitFamilyTypes = new ObservableRangeCollection<SelectableNamedItem>();
            _versions = new ObservableRangeCollection<ContentFileDetails>(GetCompatibleVersions(_family, _revitVersion));
            SelectedVersion = _versions.FirstOrDefault();
            _loadSelectedRevitFamilyTypes = new RelayCommand(LoadSelectedRevitFamilyTypes);
            _loadAllRevitFamilyTypes = new RelayCommand(LoadRevitFamilyAllTypes);
        }

        /// <summary>The types listed: those of the chosen version whose name holds <see cref="FamilyTypeFilter"/> (the server filters them).</summary>
        public ObservableRangeCollection<SelectableNamedItem> FilteredRevitFamilyTypes => _revitFamilyTypes;

        /// <summary>Ends the dialog accepted with the ticked types, when at least one is ticked.</summary>
        public Task CloseTaskDialog()
        {
            if (CanLoadRevitFamilyTypes())
                Close(false);
            return Task.CompletedTask;
        }

        public bool LoadSpecificRevitFamilyTypes
        {
            get { return _loadSpecificRevitFamilyTypes; }
            private set { SetProperty(ref _loadSpecificRevitFamilyTypes, value); }
        }

        public ObservableRangeCollection<SelectableNamedItem> RevitFamilyTypes
        {
            get { return _revitFamilyTypes; }
        }

        public ObservableRangeCollection<ContentFileDetails> Versions
        {
            get { return _versions; }
        }

        public ContentFileDetails SelectedVersion
        {
            get { return _selectedVersion; }
            set { SetProperty(ref _selectedVersion, value); }
        }

        internal IEnumerable<string> SelectedRevitFamilyTypeNames => _revitFamilyTypes.Where((rft) => rft.IsSelected).Select((rft) => rft.Name);

        public ICommand LoadSelectedRevitFamilyTypesCommand
        {
            get { return _loadSelectedRevitFamilyTypes; }
        }

        public ICommand LoadAllRevitFamilyTypesCommand
        {
            get { return _loadAllRevitFamilyTypes; }
        }

        /// <summary>
        /// async void: callers cannot await it, and exceptions from the proxy call are not returned
        /// to them. Always asks for page 0 with a fixed size of 50.
        /// </summary>
        private async void RefreshFamilyTypes(ContentFileDetails version)
        {
            var model = await Contents.GetContentFileComponentNamesAsync(_family.Id, version.FileVersion.GetValueOrDefault(), _familyTypeFilter, 1, PageSize);

            if (null != model)
            { 
                // The list is cleared only when a result arrived, so a null reply keeps the types
                // already shown.
                _revitFamilyTypes.Clear();
                TotalRevitTypes = model.TotalCount;
            	foreach (var m in model)
            	    _revitFamilyTypes.Add(new SelectableNamedItem(m.Name));
            }
        }

        public async Task LoadFamilyTypes()
        {
            // Reset before the await, so the specific-types mode is off even when no version is
            // selected.
            LoadSpecificRevitFamilyTypes = false;
            if (null != SelectedVersion)
            {
                var model = await Contents.GetContentFileComponentNamesAsync(_family.Id, SelectedVersion.FileVersion.GetValueOrDefault(), _familyTypeFilter, 1, PageSize);

                // Unlike RefreshFamilyTypes, this clears even when model is null, leaving an empty
                // list.
                if (_revitFamilyTypes.Count > 0)
                    _revitFamilyTypes.Clear();
                if (null != model)
                    TotalRevitTypes = model.TotalCount;
                if (null != model)
                    foreach (var m in model)
                        _revitFamilyTypes.Add(new SelectableNamedItem(m.Name));
            }
         }

        public async Task LoadMoreFamilyTypes()
        {
            if (null != SelectedVersion)
            {
                var page = PageSize;
                var ps = TotalRevitTypes;
                // Page index comes from the count already loaded. With page = 50 and 50 items
                // loaded, (50 + 1) / 50 = 1, so the second page is requested.
                var model = await Contents.GetContentFileComponentNamesAsync(_family.Id, SelectedVersion.FileVersion.GetValueOrDefault(), _familyTypeFilter, (_revitFamilyTypes.Count + 1) / page + 1, page);

                // An empty list adds nothing here; LoadFamilyTypes must fill the first page before
                // more can be appended.
                if (_revitFamilyTypes.Count > 0)
                {
                    if (null != model)
                    {
                        foreach (var m in model)
                        {                            
                            // Names are compared exactly under the invariant culture, so a type
                            // already in the list is not added twice.
                            var x = _revitFamilyTypes.Where(item=> string.Compare(item.Name, m.Name, StringComparison.InvariantCulture) == 0);
                            if (x.Count() == 0)
                            {
                                // Stops growing once the list reaches TotalRevitTypes; if that is
                                // 0 or below, nothing new is ever added.
                                if (_revitFamilyTypes.Count >= ps) continue;
                                _revitFamilyTypes.Add(new SelectableNamedItem(m.Name));
                            }
                        }
                    }
                }
            }
        }

        private List<ContentFileDetails> GetCompatibleVersions(ContentDetails family, int revitVersion)
        {
            // Entries with a blank RevitVer are dropped first, so the later parse only sees
            // non-blank text. A non-numeric RevitVer makes Convert.ToInt32 throw. Since every kept
            // entry equals revitVersion, the descending sort does not reorder them.
            return family.ContentFileDetails.Where(f => !string.IsNullOrEmpty(f.RevitVer?.Trim())).Select(v => v).Where(
                    (v) => revitVersion == Convert.ToInt32(v.RevitVer.Trim())).OrderByDescending(
                    (v) => string.IsNullOrEmpty(v.RevitVer.Trim()) ? 0 : Convert.ToInt32(v.RevitVer.Trim())).ToList();
        }

        private async void LoadRevitFamilyAllTypes()
        {
            // SelectedVersion is used without a null check, so this must run only after a version
            // is chosen.
            if (SelectedVersion == null)
                return;
            // Every page of the chosen version's types (with the name filter) is read before the list is replaced.
            var revitFamilyTypes = new List<SelectableNamedItem>();
            for (var p = 1; ; p++)
            {
                var model = await Contents.GetContentFileComponentNamesAsync(_family.Id, SelectedVersion.FileVersion.GetValueOrDefault(), _familyTypeFilter, p, PageSize);
                if (model == null)
                    return;
                revitFamilyTypes.AddRange(model.Select(item => new SelectableNamedItem(item.Name)));
                if (model.Count == 0 || revitFamilyTypes.Count >= model.TotalCount)
                    break;
            }
            _revitFamilyTypes.Clear();
            _revitFamilyTypes.AddRange(revitFamilyTypes);
            TotalRevitTypes = revitFamilyTypes.Count;
        }

        private bool CanLoadRevitFamilyTypes()
        {
            // The command can run only while at least one type is ticked.
            return SelectedRevitFamilyTypeNames.Any();
        }

        private async void LoadSelectedRevitFamilyTypes()
        {
            LoadSpecificRevitFamilyTypes = false;

            if (null != SelectedVersion)
            {
                var page = 0;
                var model = await Contents.GetContentFileComponentNamesAsync(_family.Id, SelectedVersion.FileVersion.GetValueOrDefault(), _familyTypeFilter, page + 1, PageSize);

                if (null != model)
                { 
                    // Set only when a page arrived, so a null reply leaves the mode off and the
                    // current list in place.
                    LoadSpecificRevitFamilyTypes = true;
                    TotalRevitTypes = model.TotalCount;

                    _revitFamilyTypes.Clear();
                    foreach (var m in model)
                        _revitFamilyTypes.Add(new SelectableNamedItem(m.Name));
                }
            }
                
        }

        public string FamilyTypeFilter
        {
            get{
                return _familyTypeFilter;
            }
            set
            {
                // Plain field assignment: no change notification, so bindings do not see the new
                // filter.
                _familyTypeFilter = value;
            }
        }

        public int TotalRevitTypes
        {
            get { return _totalRevitTypes; }
            set { SetProperty(ref _totalRevitTypes, value); }
        }

        private int CalcPageNumber(int ct, int size)
        {
            // Zero, negative or counts below one page all give page 1. For example, 120 items at
            // size 50 gives ceiling(2.4) = 3; size 0 with ct >= 1 divides by zero and throws.
            if (ct <= 0 || ct < size) return 1;
            decimal ttl = ct;
            decimal bsz = Convert.ToDecimal(size);
            var rslt = ttl / bsz;
            var ceiling = Math.Ceiling(rslt);
            return Convert.ToInt32(ceiling);
        }
    }
}
