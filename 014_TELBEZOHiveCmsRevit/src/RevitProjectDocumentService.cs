/*
 * Turns the elements of one open Revit document into a flat list of RevitElementData, and can
 * close surplus UI views of that document. The constructor stores the document and reading
 * functions, and GetData reads only the stored document. For each supported shared element,
 * GetData builds a display name and a category. It then swaps in supplemental ids and names for
 * several element kinds and drops any whose category name starts with "revit". CloseUiView works
 * on the UIDocument it is passed rather than on the stored document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.Shared.Revit.Enums;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.FileReader;
using Autodesk.Revit.UI;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// Processes a Revit document into Hive Data.
    /// </summary>
    internal class RevitProjectDocumentService
    {
        private readonly Document _revitDocument;
        private readonly RevitFileReadingFunctions _revitFileReadingFunctions;

        /// <summary>
        /// This class holds the project and the functionality of the process.
        /// </summary>
        /// <param name="revitDocument">The Revit Project inside the Viewer.</param>
        /// <param name="revitFileReadingFunctions">Revit File Reading Functions.</param>
        public RevitProjectDocumentService(Document revitDocument, RevitFileReadingFunctions revitFileReadingFunctions)
        {
            // Both dependencies are checked here, so later members can use the fields without null
            // checks.
            _revitDocument = revitDocument ?? throw new ArgumentNullException(nameof(revitDocument));
            _revitFileReadingFunctions = revitFileReadingFunctions ?? throw new ArgumentNullException(nameof(revitFileReadingFunctions));
        }

        /// <summary>
        /// Close the UI view to removed fragmentation.
        /// </summary>
        /// <param name="uiDocument">The document that hold the document going. Used to close the UI Views.</param>
        /// <param name="visibleViews">The ids of the views to keep open.</param>
        internal void CloseUiView(UIDocument uiDocument, List<int> visibleViews)
        {
            // A null or empty keep-list closes nothing, rather than closing every view.
            if (visibleViews == null || !visibleViews.Any() || uiDocument == null) return;

            // A view is closed only when its id, converted to an int, is not in the keep-list and
            // it is not the active view, so the active view always stays open.
            foreach (var uiView in uiDocument.GetOpenUIViews())
                if (!visibleViews.Contains(uiView.ViewId.ConvertedValueAsInt()))
                    if (uiDocument.ActiveView == null || uiDocument.ActiveView.Id != uiView.ViewId)
                        uiView.Close();
        }

        /// <summary>
        /// Builds one entry per kept element; later checks in the loop overwrite earlier ones, so
        /// the wall checks run last and win.
        /// </summary>
        internal IEnumerable<RevitElementData> GetData()
        {
            var data = new List<RevitElementData>();

            foreach (var revitElement in _revitDocument.GetSupportedSharedElements())
            {
                var elementName = revitElement.Name;

                // Types are shown as "Family - Type" and sheets as "Number - Name"; other elements
                // keep their own name.
                if (revitElement is Autodesk.Revit.DB.ElementType elementType)
                    elementName = elementType.FamilyName + " - " + elementType.Name;
                if (revitElement is Autodesk.Revit.DB.ViewSheet sheet)
                    elementName = sheet.SheetNumber + " - " + sheet.Name;

                var category = new RevitCategory(revitElement.GetBuiltInCategoryId(), revitElement.GetCategoryName());

                // The supplemental cases replace the built-in category id and name from the
                // element with fixed values tied to SupplementalRevitCategoryEnum.
                if (revitElement is DimensionType)
                {
                    category.Id = -6000;
                    // "DimensionTypes" becomes "DimensionType " after the Replace, and the
                    // Substring drops the trailing space, giving "DimensionType".
                    var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.DimensionTypes)
                                        .Replace("Types", "Type ");
                    category.Name = name.Substring(0, name.Length - 1);
                }
                if (revitElement is FilledRegionType)
                {
                    category.Id = -6006;
                    var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.FilledRegionTypes)
                                        .Replace("Types", "Type ");
                    category.Name = name.Substring(0, name.Length - 1);
                }
                if (revitElement is TextNoteType)
                {
                    category.Id = -6001;
                    var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.TextNoteTypes)
                                        .Replace("Types", "Type ");
                    category.Name = name.Substring(0, name.Length - 1);
                }
                if (revitElement is View view && view.IsTemplate)
                {
                    category.Id = -6003;
                    // "ViewTemplates" holds no "Types", so the Replace leaves it as is and the
                    // Substring cuts the final "s", giving "ViewTemplate".
                    var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.ViewTemplates)
                                        .Replace("Types", "Type ");
                    category.Name = name.Substring(0, name.Length - 1);
                }
                // Only model and drafting fill patterns get a supplemental category; patterns with
                // any other target keep the category read from the element.
                if (revitElement is FillPatternElement fillPatternElement)
                {
                    var fillPatttern = fillPatternElement.GetFillPattern();
                    if (fillPatttern.Target == FillPatternTarget.Model)
                    {
                        category.Id = -6002;
                        // "FillPatternTypes" becomes "FillPatternType", then "Fill - Type"; the
                        // Substring keeps the whole string.
                        var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.FillPatternTypes)
                                            .Replace("Types", "Type").Replace("Pattern", " - ");
                        category.Name = name.Substring(0, name.Length);
                    }
                    else if (fillPatttern.Target == FillPatternTarget.Drafting)
                    {
                        category.Id = -6005;
                        var name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.DraftingFillPatterTypes)
                                            .Replace("Types", "Type").Replace("Pattern", " - ");
                        category.Name = name.Substring(0, name.Length);
                    }
                }

                if (revitElement is WallType wallType)
                {
                    // Basic and stacked walls are renamed only and keep their element category id,
                    // while curtain walls also get a new id.
                    if (wallType.Kind == WallKind.Basic)
                    {
                        // "WallBasicTypes" becomes "WallBasic - ".
                        category.Name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.WallBasicTypes)
                            .Replace("Types", " - ");
                    }
                    else if (wallType.Kind == WallKind.Curtain)
                    {
                        category.Id = -20034100;
                        category.Name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.WallCurtainTypes)
                            .Replace("Types", " - ");
                    }
                    else if (wallType.Kind == WallKind.Stacked)
                    {
                        category.Name = System.Enum.GetName(typeof(SupplementalRevitCategoryEnum), SupplementalRevitCategoryEnum.WallStackedTypes)
                            .Replace("Types", " - ");
                    }
                }

                // The check lowercases the name first, so names starting with "Revit" in any case
                // are left out of the result.
                if (!category.Name.ToLower().StartsWith("revit"))
                {
                    // Views are given a null icon, and all other elements get their preview image
                    // bytes.
                    var icon = revitElement is View ? null : revitElement.GetPreviewImageBytes(false);
                    var revitCmsElementType = new RevitElementData(revitElement.Id.ConvertedValueAsInt(), elementName, category, icon);
                    data.Add(revitCmsElementType);
                }
            }
            // The list is fully built before it is returned, so callers get a materialised result,
            // not a deferred query.
            return data;
        }
    }
}
