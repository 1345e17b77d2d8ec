/*
 * Declares the content details pane. SetSelectedContentIdsAsync takes the selected ids, Selection
 * tells none, one or several, and Content holds the shown details. For Revit families, parameters
 * and types appear in two collection views, with properties for a parameter text filter, a family
 * version filter and hiding empty parameters; LoadMoreTypes fetches further types. The attachments
 * part is exposed as its own view model.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IContentDetailsViewModel
    {
        ICollectionView RevitParameterCollectionView { get; }
        ICollectionView RevitFamilyTypesCollectionView { get; }
        string ParameterFilter { get; set; }
        int FamilyVersionFilter { get; set; }
        ContentDetails Content { get; set; }
        bool HideEmptyParameters { get; set; }
        bool IsVisible { get; set; }
        IdName SelectedRevitFamilyType { get; set; }
        ContentFile SelectedRevitFile { get; set; }
        ContentSelection Selection { get; set; }
        double Width { get; set; }

        Task SetSelectedContentIdsAsync(IReadOnlyCollection<Guid> contentIds);

        IContentDetailAttachmentsViewModel ContentDetailAttachmentsViewModel { get; }

        Task UpdateRevitFamilies();
        Task LoadMoreTypes();
	}
}
