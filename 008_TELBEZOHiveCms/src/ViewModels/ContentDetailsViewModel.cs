/*
 * Holds the state behind a content details view and reports each change through OnPropertyChanged
 * so that bound views refresh. Most properties follow one pattern: the setter stores the value
 * only when it differs, then raises a notification under the property's own name, and sometimes
 * also under a dependent name. Assigning Content splits its tags into two groups. Names found in
 * Cache.Tags go to the organization settings, and the rest stay on the content. The setter then
 * re-selects the current Revit file so that its family types reload for the new content. Changing
 * SelectedRevitFile clears the family type list and starts UpdateRevitFamilies, while changing
 * ParameterFilter reapplies FilterRevitParameter to the parameter view.
 */
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Service;
using TELBEZO.Hive.Cms.Shared.Api.Services;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class ContentDetailsViewModel : ViewModelBase, IContentDetailsViewModel
    {
        /// <summary>
        /// Created the first time a non-null Content is set. Its ValidatedTags list is rebuilt on
        /// every such set, so it holds only the tags of the latest content.
        /// </summary>
        OrganizationSettings _organizationSettings;
        readonly IApplicationState _app;

        readonly IContentDetailReviewsViewModel _detailReviews;

        public IContentDetailReviewsViewModel ContentDetailReviewsViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._detailReviews;
            }
        }

        readonly IContentDetailAttachmentsViewModel _detailAttachments;

        public IContentDetailAttachmentsViewModel ContentDetailAttachmentsViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._detailAttachments;
            }
        }

        readonly List<Guid> _selectedContentIds;

        /// <summary>
        /// Backing list for family types. The SelectedRevitFile setter clears it whenever the
        /// selected file changes, including when the new selection is null.
        /// </summary>
        ObservableRangeCollection<IdName> _revitFamilyTypes;
        ObservableRangeCollection<ContentFileComponentProperty> _revitParameters;

        /// <summary>
        /// Both views are readonly and returned unchanged by their properties. ParameterFilter only
        /// swaps the Filter on the parameter view and never replaces the view.
        /// </summary>
        readonly ICollectionView _revitFamilyTypesCollectionView;
        readonly ICollectionView _revitParameterCollectionView;

        int _typesPageSize;

        ContentDetails _content;

        public ContentDetails Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._content;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Nothing runs when the assigned value compares equal to the current one, so a
                // repeated assignment neither reloads nor notifies.
                if (this._content != value)
                {
                    this._content = value;
                    // A null content skips the tag handling and the file re-selection, and only
                    // the Content notification is raised.
                    if (this._content != null)
                    {
                        if (this._organizationSettings == null)
                        {
                            this._organizationSettings = new OrganizationSettings();
                        }
                        try
                        {
                            // Starting from a fresh list on each assignment keeps tags from
                            // earlier content out of the validated set.
                            this._organizationSettings.ValidatedTags = new List<string>();
                            List<string> list = new List<string>();
                            if (null != this._content.Tags)
                            {
                                // Each tag is matched by exact, case-sensitive name against
                                // Cache.Tags. For example, tags A and B with only A cached give
                                // ValidatedTags [A] and leave Content.Tags as [B].
                                foreach (string text in this._content.Tags)
                                {
                                    MyTag configurationOptionParameter = this.Cache.Tags.FirstOrDefault((MyTag t) => t.Name == text);
                                    if (configurationOptionParameter != null)
                                    {
                                        this._organizationSettings.ValidatedTags.Add(configurationOptionParameter.Name);
                                    }
                                    else
                                    {
                                        list.Add(text);
                                    }
                                }
                            }
                            // Content.Tags is replaced by a list in every case, even when it was
                            // null, so after this setter it is never null. It ends up holding only
                            // the tags that had no cached match.
                            if (list.Count<string>() > 0)
                            {
                                this._content.Tags = list;
                            }
                            else
                            {
                                this._content.Tags = new List<string>();
                            }
                            // Setting null and then the old file again runs the SelectedRevitFile
                            // change branch twice. The first pass clears the family types, and the
                            // second starts a reload for the new content. If no file was selected,
                            // both assignments compare equal and do nothing.
                            ContentFile selectedRevitFile = this.SelectedRevitFile;
                            this.SelectedRevitFile = default(ContentFile);
                            this.SelectedRevitFile = selectedRevitFile;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    // Raised only after the tags are split and the file is re-selected, so
                    // listeners read the processed tag lists.
                    this.OnPropertyChanged("Content");
                }
            }
        }

        bool _hasRevitProperties = false;
        public bool HasRevitProperties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hasRevitProperties;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._hasRevitProperties != value)
                {
                    this._hasRevitProperties = value;
                    this.OnPropertyChanged("HasRevitProperties");
                }
            }
        }

        bool _isFamilyFileSelected = false;
        public bool IsFamilyFileSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isFamilyFileSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._isFamilyFileSelected != value)
                {
                    this._isFamilyFileSelected = value;
                    this.OnPropertyChanged("IsFamilyFileSelected");
                }
            }
        }

        bool _hasAcadProperties = false;
        public bool HasAcadProperties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hasAcadProperties;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._hasAcadProperties != value)
                {
                    this._hasAcadProperties = value;
                    this.OnPropertyChanged("HasAcadProperties");
                }
            }
        }

        public bool _hasAcadVersionInfo = false;
        public bool HasAcadVersionInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hasAcadVersionInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._hasAcadVersionInfo != value)
                {
                    this._hasAcadVersionInfo = value;
                    this.OnPropertyChanged("HasAcadVersionInfo");
                }
            }
        }

        bool _hideEmptyParameters = false;
        public bool HideEmptyParameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hideEmptyParameters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._hideEmptyParameters != value)
                {
                    this._hideEmptyParameters = value;
                    this.OnPropertyChanged("HideEmptyParameters");
                }
            }
        }

        bool _hideXDataParameters = false;
        public bool HideXDataParameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hideXDataParameters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._hideXDataParameters != value)
                {
                    this._hideXDataParameters = value;
                    this.OnPropertyChanged("HideXDataParameters");
                }
            }
        }

        bool _isVisible = false;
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
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }

        int _totalRevitTypes;
        public int TotalRevitTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._totalRevitTypes;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._totalRevitTypes != value)
                {
                    this._totalRevitTypes = value;
                    this.OnPropertyChanged("TotalRevitTypes");
                }
            }
        }

        string _parameterFilter;

        public string ParameterFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._parameterFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // String != compares by value, so retyping the same text does not reassign the
                // filter. Null and the empty string count as different values.
                if (this._parameterFilter != value)
                {
                    this._parameterFilter = value;
                    this.OnPropertyChanged("ParameterFilter");
                    // A new predicate is assigned on each change so the view applies
                    // FilterRevitParameter again with the new text.
                    this.RevitParameterCollectionView.Filter = new Predicate<object>(this.FilterRevitParameter);
                }
            }
        }

        string _familyTypeFilter;

        public string FamilyTypeFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._familyTypeFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This setter only stores the text and notifies. It assigns no filter to
                // RevitFamilyTypesCollectionView.
                if (this._familyTypeFilter != value)
                {
                    this._familyTypeFilter = value;
                    this.OnPropertyChanged("FamilyTypeFilter");
                }
            }
        }

        public ICollectionView RevitFamilyTypesCollectionView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._revitFamilyTypesCollectionView;
            }
        }

        public ICollectionView RevitParameterCollectionView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._revitParameterCollectionView;
            }
        }

        IdName _selectedRevitFamilyType;

        public IdName SelectedRevitFamilyType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selectedRevitFamilyType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._selectedRevitFamilyType != value)
                {
                    this._selectedRevitFamilyType = value;
                    this.OnPropertyChanged("SelectedRevitFamilyType");
                }
            }
        }

        ContentFile _selectedRevitFile;

        public ContentFile SelectedRevitFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selectedRevitFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reassigning the current file does nothing, and the Content setter relies on this
                // by passing through null first to force a reload.
                if (value != this._selectedRevitFile)
                {
                    this._selectedRevitFile = value;
                    this.OnPropertyChanged("SelectedRevitFile");
                    // The previous file's types are removed before any reload, so the list is
                    // empty whenever no file is selected.
                    this._revitFamilyTypes.Clear();
                    if (this._selectedRevitFile != null)
                    {
                        // Family types are loaded for the content shown and the file's version
                        // (ContentFile carries no content id of its own).
                        this._familyTypesLoad = this.UpdateRevitFamilies();
                    }
                    // Listeners bound to PartsLibrariesVisibility re-read it on every file change,
                    // including a change to null.
                    this.OnPropertyChanged("PartsLibrariesVisibility");
                }
            }
        }

        bool? _isWorkshared;

        public bool? IsWorkshared
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isWorkshared;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Lifted != on bool? treats null as a separate state. Going from null to false
                // counts as a change and raises both notifications.
                if (this._isWorkshared != value)
                {
                    this._isWorkshared = value;
                    this.OnPropertyChanged("IsWorkshared");
                    // IsDetached is notified together with IsWorkshared, so its bindings re-read
                    // whenever the workshared state changes.
                    this.OnPropertyChanged("IsDetached");
                }
            }
        }

        bool? _hasTypeCatalog;

        public bool? HasTypeCatalog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hasTypeCatalog;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like IsWorkshared, a move between null and false or true counts as a change.
                if (this._hasTypeCatalog != value)
                {
                    this._hasTypeCatalog = value;
                    this.OnPropertyChanged("HasTypeCatalog");
                    // HasNoTypeCatalog is notified alongside HasTypeCatalog, so both bindings stay
                    // in step.
                    this.OnPropertyChanged("HasNoTypeCatalog");
                }
            }
        }

        ContentSelection _selection;

        public ContentSelection Selection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._selection != value)
                {
                    this._selection = value;
                    this.OnPropertyChanged("Selection");
                }
            }
        }
        private double _width;

        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._width;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // NaN never equals itself for double, so assigning NaN raises the notification
                // every time.
                if (this._width != value)
                {
                    this._width = value;
                    this.OnPropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base close, and canceled is passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Close(bool canceled)
        {
            base.Close(canceled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateContentStatistics(object sender, EventArgs e)
        {
        }

        int _familyVersionFilter;

        public int FamilyVersionFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._familyVersionFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // There is no equality check here, so every assignment raises FamilyVersionFilter,
                // even when the value is unchanged.
                this._familyVersionFilter = value;
                this.OnPropertyChanged("FamilyVersionFilter");
            }
        }
    }
}
