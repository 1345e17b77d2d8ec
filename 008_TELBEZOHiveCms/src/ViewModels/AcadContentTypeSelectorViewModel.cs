/*
 * Lets the user pick one component of an AutoCAD content for loading. The content's file details
 * are filtered to those whose AcadVersionModel has a RevitApiVersion equal to the requested
 * number. Choosing a version rebuilds a selectable list from that version's named components and
 * pre-selects the first one. The load command can run only while some entry is selected. It maps
 * the first selected name back to a component of the current version, stores it as
 * SelectedContent, then calls Close(false).
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.FamilyPreviewGenerator;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AcadContentTypeSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// The number compared with each file's RevitApiVersion when the compatible versions are
        /// picked.
        /// </summary>
        private readonly int _acadVersion;
        private readonly ContentDetails _acadType;
        private bool _busy;
        /// <summary>
        /// Holds one entry for each non-null component of the selected version, named after that
        /// component, and is rebuilt on every version change.
        /// </summary>
        private readonly ObservableRangeCollection<SelectableNamedItem> _acadFileTypes;
        private readonly ObservableRangeCollection<ContentFileDetails> _versions;
        private ContentFileDetails _selectedVersion;
        /// <summary>
        /// Set only by the load command, and reset to null whenever the version changes, so a
        /// component from an earlier version is not kept.
        /// </summary>
        private ContentFileComponent _selectedContent;
        private readonly ICommand _loadSelectedAcadFileTypeCommand;

        /// <summary>
        /// The versions of an AutoCAD content (its details) saved in the given AutoCAD version, the first one
        /// selected with its first component; loading keeps the chosen component (SelectedContent) and ends the
        /// dialog accepted.
        /// </summary>
        public AcadContentTypeSelectorViewModel(ContentDetails acadType, int acadVersion)
        {
            _acadType = acadType;
            _acadVersion = acadVersion;
            _acadFileTypes = new ObservableRangeCollection<SelectableNamedItem>();
            // The list must exist before the next line takes its first entry; with no compatible
            // versions, SelectedVersion stays null and the type list stays empty.
            _versions = new ObservableRangeCollection<ContentFileDetails>(GetCompatibleVersions(_acadType, _acadVersion));
            SelectedVersion = _versions.FirstOrDefault();
            // CanLoadAcadFileTypes is passed as the can-execute check, so the load action is gated
            // on at least one selected entry.
            _loadSelectedAcadFileTypeCommand = new RelayCommand(() => { LoadSelectedAcadFileTypes(); Close(false); }, CanLoadAcadFileTypes);
        }
        
        public bool LoadSpecificAcadFileTypes
        {
            get => true;
            private set { }
        }

        public ObservableRangeCollection<SelectableNamedItem> AcadFileTypes => _acadFileTypes;

        public ObservableRangeCollection<ContentFileDetails> Versions => _versions;

        public ContentFileDetails SelectedVersion
        {
            get => _selectedVersion;
            set
            {
                _selectedVersion = value;
                // Every assignment, including the one in the constructor, goes through here, so
                // the type list always matches the version just set.
                RefreshAcadFileTypes(_selectedVersion);
            }
        }

        public ContentFileComponent SelectedContent => _selectedContent;

        // ReSharper disable once IdentifierTypo
        internal IEnumerable<string> SelectedAcadFileTypeNames => _acadFileTypes.Where(rft => rft.IsSelected).Select(rft => rft.Name);

        public ICommand LoadSelectedAcadFileTypeCommand => _loadSelectedAcadFileTypeCommand;

        // ReSharper disable once IdentifierTypo
        private void RefreshAcadFileTypes(ContentFileDetails version)
        {
            // Clear types
            _selectedContent = null;
            _acadFileTypes.Clear();

            // A null version leaves the list empty, so CanLoadAcadFileTypes returns false.
            if (version == null)
            {
                return;
            }

            // Versions whose properties are not an AcadVersionModel also produce no entries.
            if (version.VersionProperties is AcadVersionModel acadType)
            {
                foreach (var requestedType in acadType.ContentFileComponents)
                {
                    if (requestedType == null)
                    {
                        continue;
                    }

                    // Entries start unselected. The component name serves as both name and
                    // description, and LoadSelectedAcadFileTypes uses it as the key to find the
                    // component again.
                    var selectableDetail = new SelectableNamedItem(false)
                    {
                        Name = requestedType.Name,
                        Description = requestedType.Name
                    };
                    _acadFileTypes.Add(selectableDetail);
                }
            }

            // Pre-selecting the first entry lets the command run at once; with components A and B,
            // A is selected.
            var item = _acadFileTypes.FirstOrDefault();
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Keeps only file details whose properties are an AcadVersionModel with a RevitApiVersion
        /// equal to revitVersion, and drops null entries. For example, files at 2022, 2023 and 2022
        /// with revitVersion 2022 give the first and third. Called from the constructor before any
        /// version is selected, so they come back in source order.
        /// </summary>
        private List<ContentFileDetails> GetCompatibleVersions(ContentDetails family, int revitVersion)
        {
            var selectedVersions = family.ContentFileDetails.Where(
                x =>
                {
                    if (x?.VersionProperties is AcadVersionModel acadVersionModel)
                    {
                        return acadVersionModel.RevitApiVersion == revitVersion;
                    }

                    return false;
                });

            return _selectedVersion == null ? selectedVersions.ToList() : selectedVersions.OrderByDescending(x => x.FileVersion).ToList();
        }

        private bool CanLoadAcadFileTypes()
        {
            // Returns false while the list is empty or nothing in it is ticked.
            return _acadFileTypes != null  && _acadFileTypes.Any(rft => rft.IsSelected);
        }

        private void LoadSelectedAcadFileTypes()
        {
            if (_acadFileTypes == null)
            {
                return;
            }

            // Reads the selected version (the first entry of Versions when none is selected), so the
            // component comes from the version whose components the list shows.
            var version = _selectedVersion ?? _versions[0];

            if (!(version.VersionProperties is AcadVersionModel acadVersionModel))
            {
                return;
            }

            // Each pass finds the same first selected entry. After the loop, _selectedContent is
            // the component of this version with that name, or null if none has it. It stays
            // unchanged if the version has only null components.
            foreach (var requestedType in acadVersionModel.ContentFileComponents)
            {
                if (requestedType == null)
                {
                    continue;
                }

                var tTypeDetail = _acadFileTypes.FirstOrDefault(x => x.IsSelected);
                if (tTypeDetail?.IsSelected != true)
                {
                    continue;
                }

                var name = tTypeDetail.Name;
                // Matching is by name alone, so if two components share a name, the first one
                // wins.
                _selectedContent = acadVersionModel.ContentFileComponents.FirstOrDefault(x => x?.Name == name);
            }
        }
    }
}
