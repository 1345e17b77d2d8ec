// The other half of the content details view model: its constructor, loading the chosen
// content's details (content client: api/v3/content/{id}/details) and handing it to the reviews and attachments
// panels, the version buttons, and the components of the chosen file version (Revit family types, AutoCAD
// components: .../file/{version}/components/names, paged) with the properties of the chosen one
// (.../components/{id}/properties) shown through the parameter filter.
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class ContentDetailsViewModel
    {
        static readonly string[] RevitExtensions = { ".rfa", ".rvt", ".rte", ".rft" };
        static readonly string[] AcadExtensions = { ".dwg", ".dwt", ".dxf" };

        /// <summary>The loading of the family types that the last change of <see cref="SelectedRevitFile"/> started.</summary>
        Task _familyTypesLoad;

        bool _areFamiliesLoaded;

        public ContentDetailsViewModel(IApplicationState app, IContentDetailReviewsViewModel contentDetailReviewsViewModel, IContentDetailAttachmentsViewModel contentDetailAttachmentsViewModel)
        {
            _app = app;
            _detailReviews = contentDetailReviewsViewModel;
            _detailAttachments = contentDetailAttachmentsViewModel;
            _selectedContentIds = new List<Guid>();
            _typesPageSize = Settings.Default.ItemsToDisplayPerPage;
            _revitFamilyTypes = new ObservableRangeCollection<IdName>();
            _revitParameters = new ObservableRangeCollection<ContentFileComponentProperty>();
            _revitFamilyTypesCollectionView = CollectionViewSource.GetDefaultView(_revitFamilyTypes);
            _revitParameterCollectionView = CollectionViewSource.GetDefaultView(_revitParameters);
            ShowAllOfThisTypeAction = new CommandAction(new AsyncCommand(_ => LoadParametersAsync()));
            RevitContentTypeAction = new CommandAction(new AsyncCommand(_ =>
            {
                FamilyTypeFilter = null;
                return UpdateRevitFamilies();
            }));
        }

        /// <summary>Shows the properties of the chosen family type (or component).</summary>
        public CommandAction ShowAllOfThisTypeAction { get; }

        /// <summary>Drops the type filter and lists all the family types of the chosen file again.</summary>
        public CommandAction RevitContentTypeAction { get; }

        public bool AreFamiliesLoaded
        {
            get { return _areFamiliesLoaded; }
            set { SetProperty(ref _areFamiliesLoaded, value); }
        }

        /// <summary>The content's tags that the organization knows (the others stay in Content.Tags).</summary>
        public List<string> ValidatedTags => _organizationSettings?.ValidatedTags;

        /// <summary>The versions of the content's Revit files, newest first (the Revit version buttons).</summary>
        public List<int> RevitVersions => Versions(RevitExtensions);

        /// <summary>The versions of the content's AutoCAD files, newest first (the AutoCAD version buttons).</summary>
        public List<int> AcadVersions => Versions(AcadExtensions);

        /// <summary>
        /// Shows the content chosen in the library: none or several leave the details as they are; one is read
        /// with its details, handed to the reviews and attachments panels, and its newest Revit (else AutoCAD)
        /// version is shown.
        /// </summary>
        public async Task SetSelectedContentIdsAsync(IReadOnlyCollection<Guid> contentIds)
        {
            _selectedContentIds.Clear();
            if (contentIds != null)
                _selectedContentIds.AddRange(contentIds);
            Selection = _selectedContentIds.Count == 0 ? ContentSelection.None : _selectedContentIds.Count == 1 ? ContentSelection.Single : ContentSelection.Multiple;
            if (Selection != ContentSelection.Single)
                return;

            Guid contentId = _selectedContentIds[0];
            ContentDetails details = await Contents.GetDetailsAsync(contentId);
            // A later choice has taken over while the details were read.
            if (details == null || _selectedContentIds.Count != 1 || _selectedContentIds[0] != contentId)
                return;

            Content = details;
            OnPropertyChanged(nameof(Content));
            OnPropertyChanged(nameof(ValidatedTags));
            OnPropertyChanged(nameof(RevitVersions));
            OnPropertyChanged(nameof(AcadVersions));

            await _detailReviews.UpdateViewModelAsync(details, _organizationSettings);
            await _detailAttachments.UpdateViewModelAsync(details, _organizationSettings);

            HasAcadProperties = false;
            HasAcadVersionInfo = false;
            if (RevitVersions.Count > 0)
                await LoadFamilyTypes(RevitVersions[0]);
            else
            {
                SelectedRevitFile = null;
                await UpdateRevitFamilies();
                if (AcadVersions.Count > 0)
                    await LoadProperties(AcadVersions[0]);
            }
        }

        /// <summary>Shows the Revit file of the given version (a Revit version button) with its family types.</summary>
        public async Task LoadFamilyTypes(int familyVersion)
        {
            SelectedRevitFile = Content?.ContentFiles?.FirstOrDefault(f => f.Version == familyVersion && IsOf(f, RevitExtensions));
            // No Revit file of that version: the flags of the former file go too.
            if (SelectedRevitFile == null)
                await UpdateRevitFamilies();
            else if (_familyTypesLoad != null)
                await _familyTypesLoad;
        }

        /// <summary>
        /// Lists the first page of family types (filtered by name with <see cref="FamilyTypeFilter"/>) of the chosen
        /// Revit file and shows the properties of the first.
        /// </summary>
        public async Task UpdateRevitFamilies()
        {
            ContentDetails content = Content;
            ContentFile file = SelectedRevitFile;
            AreFamiliesLoaded = false;
            IsFamilyFileSelected = file != null && string.Equals(Path.GetExtension(file.FileName), ".rfa", StringComparison.OrdinalIgnoreCase);
            if (content == null || file == null)
            {
                HasRevitProperties = false;
                return;
            }

            await LoadComponentsAsync(content, file.Version, () => content == Content && file == SelectedRevitFile);
            if (content != Content || file != SelectedRevitFile)
                return;
            HasRevitProperties = _revitParameters.Count > 0;
            AreFamiliesLoaded = true;
        }

        /// <summary>Appends the next page of the shown version's family types, until all are listed.</summary>
        public async Task LoadMoreTypes()
        {
            ContentDetails content = Content;
            int version = FamilyVersionFilter;
            if (content == null || _typesPageSize <= 0 || _revitFamilyTypes.Count >= TotalRevitTypes)
                return;

            IPagedList<IdName> page = await Contents.GetContentFileComponentNamesAsync(content.Id, version, FamilyTypeFilter, _revitFamilyTypes.Count / _typesPageSize + 1, _typesPageSize);
            if (page == null || content != Content || version != FamilyVersionFilter)
                return;
            _revitFamilyTypes.AddRange(page.Where(t => _revitFamilyTypes.All(x => x.Id != t.Id)).ToList());
        }

        /// <summary>Shows the components of the AutoCAD file of the given version (an AutoCAD version button) and the properties of the first.</summary>
        public async Task LoadProperties(int acadVersion)
        {
            ContentDetails content = Content;
            if (content == null)
                return;

            HasAcadVersionInfo = content.ContentFiles?.Any(f => f.Version == acadVersion && IsOf(f, AcadExtensions)) == true;
            await LoadComponentsAsync(content, acadVersion, () => content == Content && FamilyVersionFilter == acadVersion);
            HasAcadProperties = _revitParameters.Count > 0;
        }

        /// <summary>Lists the first page of the components of a version of the content and shows the properties of the first.</summary>
        async Task LoadComponentsAsync(ContentDetails content, int version, Func<bool> stillShown)
        {
            FamilyVersionFilter = version;
            IPagedList<IdName> page = await Contents.GetContentFileComponentNamesAsync(content.Id, version, FamilyTypeFilter, 1, _typesPageSize);
            if (!stillShown())
                return;
            _revitFamilyTypes.Reset(page);
            TotalRevitTypes = page?.TotalCount ?? 0;
            SelectedRevitFamilyType = _revitFamilyTypes.FirstOrDefault();
            await LoadParametersAsync();
        }

        /// <summary>Shows the properties of the chosen family type (none when no type is chosen).</summary>
        async Task LoadParametersAsync()
        {
            IdName type = SelectedRevitFamilyType;
            if (type == null)
            {
                _revitParameters.Clear();
                return;
            }

            IPagedList<ContentFileComponentProperty> properties = await Contents.GetContentFileComponentPropertiesAsync(type.Id);
            if (type == SelectedRevitFamilyType)
                _revitParameters.Reset(properties);
        }

        /// <summary>The parameter filter: the name holds <see cref="ParameterFilter"/> (any case); with <see cref="HideEmptyParameters"/>, the value is not empty.</summary>
        bool FilterRevitParameter(object item)
        {
            ContentFileComponentProperty property = item as ContentFileComponentProperty;
            if (property == null)
                return false;
            if (HideEmptyParameters && string.IsNullOrWhiteSpace(property.Value))
                return false;
            return string.IsNullOrEmpty(ParameterFilter) || (property.Name ?? "").IndexOf(ParameterFilter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        List<int> Versions(string[] extensions)
            => Content?.ContentFiles?.Where(f => IsOf(f, extensions)).Select(f => f.Version).Distinct().OrderByDescending(v => v).ToList() ?? new List<int>();

        static bool IsOf(ContentFile file, string[] extensions)
            => extensions.Contains((Path.GetExtension(file.FileName ?? "") ?? "").ToLowerInvariant());
    }
}
