using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The choice the selector shown for a loaded Revit project element leaves (ShowRevitSheetViewsSelectorMessage.Data):
    /// the sheets offered and the one ticked, the element types offered and the one picked, and
    /// whether the placed element takes that type.
    /// </summary>
    public partial class RevitSheetViewsSelectorViewModel
    {
        /// <summary>
        /// The sheets offered.
        /// </summary>
        public List<RevitSheetViewsSelectorItem> Sheets { get; set; } = new List<RevitSheetViewsSelectorItem>();

        /// <summary>
        /// The sheet the user ticked; null when none.
        /// </summary>
        public RevitSheetViewsSelectorItem CheckedSheets { get; set; }

        /// <summary>
        /// The element types offered, and the one the user picked.
        /// </summary>
        public RevitElementTypesSelection ElementTypes { get; set; } = new RevitElementTypesSelection();

        /// <summary>
        /// Whether the placed element takes the picked type.
        /// </summary>
        public bool ChangeTypeCheckboxIsChecked { get; set; }
    }

    /// <summary>
    /// A sheet or an element type offered by the selector.
    /// </summary>
    public class RevitSheetViewsSelectorItem
    {
        public RevitSheetViewsSelectorItem(RevitElementData elementData)
        {
            ElementData = elementData;
        }

        public RevitElementData ElementData { get; }

        /// <summary>
        /// The element's Revit UniqueId, by which placement requests name it (Guid.Empty when
        /// unknown).
        /// </summary>
        public Guid ElementId
        {
            get { return ElementData?.UniqueId ?? Guid.Empty; }
        }

        public string Name
        {
            get { return ElementData?.Name; }
        }

        public bool IsChecked { get; set; }
    }

    /// <summary>
    /// The element types offered by the selector, and the one picked (null when none).
    /// </summary>
    public class RevitElementTypesSelection
    {
        public List<RevitSheetViewsSelectorItem> Elements { get; set; } = new List<RevitSheetViewsSelectorItem>();

        public RevitSheetViewsSelectorItem SelectedElement { get; set; }
    }
}
