using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Shared.Revit.Enums;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace TELBEZO.Hive.Cms.Revit.Extensions;

internal static class ElementExtensions
{
    /// <summary>
    /// Returns the human readable name of the supplied Element, via an extension method
    /// </summary>
    /// <param name="element">The input value, only allows Element as is strongly typed by function call</param>
    internal static string GetCategoryName(this Element element)
    {
        if (element == null) throw new ArgumentNullException(nameof(element));

        var returnVal = string.Empty;

        var category = element.GetCategory();

        if (category != null)
        {
            // Wall types sharing this category are split by kind: basic walls get their own name,
            // and any other kind keeps the in-wall name; a non-WallType element in this category
            // returns an empty string.
            if (category.Id.IntegerValue == (int)SupplementalRevitCategoryEnum.RevitInWallCategory)
            {
                if (element is WallType wallType)
                {
                    if (wallType.Kind == WallKind.Basic)
                    {
                        // Enum member names are turned into display names by replacing the dash
                        // constant with a slash here, or with a space in the branches below.
                        returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitBasicInWallCategory).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalForwardSlash);
                    }
                    else
                    {
                        returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitInWallCategory).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalForwardSlash);
                    }
                }
            }
            else if (category.Id.ConvertedValueAsInt() == (int)SupplementalRevitCategoryEnum.RevitFaceBasedMassCategory)
            {
                returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitFaceBasedMassCategory).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalForwardSlash);
            }
            else if (category.Id.ConvertedValueAsInt() == (int)BuiltInCategory.OST_DetailComponents && element is FilledRegionType)
            {
                returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitFilledRegions).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace);
            }
            else if (element is View view && view.IsTemplate)
            {
                returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitViewTemplates).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace);
            }
            else
            {
                returnVal = category.Name;
            }
        }
        else
        {
            // Elements without a category are named by their class; unknown classes get "(Empty
            // Category)".
            if (element is ViewSchedule)
            {
                returnVal = "Schedules";
            }
            else if (element is FillPatternElement fpe)
            {
                var fillPatternTarget = fpe.GetFillPattern().Target;

                // Fill patterns with a target other than drafting or model leave the result as an
                // empty string.
                if (fillPatternTarget == FillPatternTarget.Drafting)
                {
                    // The enum name is singular, so "Pattern" is widened to "Patterns" for
                    // display.
                    returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitDraftingPatterns).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace).Replace("Pattern", "Patterns");
                }
                else if (fillPatternTarget == FillPatternTarget.Model)
                {
                    returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitModelPatterns).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace).Replace("Pattern", "Patterns");
                }
            }
            else if (element is TextNoteType)
            {
                returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitTextNoteTypes).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace);
            }
            else if (element is DimensionType)
            {
                returnVal = Enum.GetName(typeof(SupplementalRevitCategoryEnum), (SupplementalRevitCategoryEnum)SupplementalRevitCategoryEnum.RevitDimensionTypes).Replace(Constants.SupplementalConstants.SupplementalDash, Constants.SupplementalConstants.SupplementalSpace);
            }
            else
            {
                returnVal = "(Empty Category)";
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Method to get the BuiltInCategoryId
    /// </summary>
    /// <param name="element">The input for which to retreive the BuiltInCategoryId</param>
    internal static int GetBuiltInCategoryId(this Element element)
    {
        // -1 is returned for a null element and for uncategorised elements of any class not
        // matched below.
        var returnVal = -1;

        if (element == null)
        {
            return returnVal;
        }

        var category = element.GetCategory();

        if (category != null)
        {
            // Unlike GetCategoryName, a FilledRegionType keeps the detail components id here; the
            // filled regions id is only given to uncategorised FilledRegion elements.
            returnVal = category.Id.ConvertedValueAsInt();

            // Special case for the InWall Category
            if (returnVal == (int)SupplementalRevitCategoryEnum.RevitInWallCategory)
            {
                if (element is WallType wallType && (wallType.Kind == WallKind.Basic))
                {
                    returnVal = (int)SupplementalRevitCategoryEnum.RevitBasicInWallCategory;
                }
            }

            // special case for a view template
            if (element is View view && view.IsTemplate)
            {
                returnVal = (int)SupplementalRevitCategoryEnum.RevitViewTemplates;
            }
        }
        else
        {
            if (element is ViewSchedule)
            {
                returnVal = (int)SupplementalRevitCategoryEnum.RevitSchedules;
            }
            else if (element is DimensionType)
            {
                returnVal = (int)SupplementalRevitCategoryEnum.RevitDimensionTypes;
            }
            else if (element is TextNoteType)
            {
                returnVal = (int)SupplementalRevitCategoryEnum.RevitTextNoteTypes;
            }
            else if (element is FilledRegion)
            {
                returnVal = (int)SupplementalRevitCategoryEnum.RevitFilledRegions;
            }
            else if (element is FillPatternElement fpe)
            {
                var fillPatternTarget = fpe.GetFillPattern().Target;

                if (fillPatternTarget == FillPatternTarget.Drafting)
                {
                    returnVal = (int)SupplementalRevitCategoryEnum.RevitDraftingPatterns;
                }
                else if (fillPatternTarget == FillPatternTarget.Model)
                {
                    returnVal = (int)SupplementalRevitCategoryEnum.RevitModelPatterns;
                }
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Method to return a bitmap representation of the element supplied (256x256)
    /// </summary>
    /// <param name="element">The input for which to retrieve an image</param>
    /// <param name="addFrame">True to add a 3D frame around the element's image based on whether or not it supports it, false to not</param>
    internal static System.Drawing.Bitmap GetPreviewImage(this Element element, bool addFrame)
    {
        return element.GetPreviewImage(new Size(256, 256), addFrame);
    }

    /// <summary>
    /// Method to return a bitmap representation of the element supplied (size provided)
    /// </summary>
    /// <param name="element">The input for which to retrieve an image</param>
    /// <param name="size">The size of the image to retreive</param>
    /// <param name="addFrame">True to add a 3D frame around the element's image based on whether or not it supports it, false to not</param>
    internal static System.Drawing.Bitmap GetPreviewImage(this Element element, Size size, bool addFrame)
    {
        if (element == null) throw new ArgumentNullException(nameof(element));

        // special handling for filled region type
        if (addFrame && element is FilledRegionType filledRegionType)
        {
            // Each rendered preview builds its own project container from the cloned objects, so
            // these branches open a document per call.
            var revitContainerProjectFactory = new RevitContainerProjectFactory(Common.GetCloneObject(), Common.GetCloneUiApp().Application);
            var revitProjectContainer = revitContainerProjectFactory.CreateRevitProject();
            return ElementExtensions.GetLineStyleImageForFilledRegionType(filledRegionType, revitProjectContainer);
        }

        // special handling for text note type
        if (element is TextNoteType textNoteType)
        {
            var revitContainerProjectFactory = new RevitContainerProjectFactory(Common.GetCloneObject(), Common.GetCloneUiApp().Application);
            var revitProjectContainer = revitContainerProjectFactory.CreateRevitProject();
            return ElementExtensions.GetImageForTextNoteType(textNoteType, revitProjectContainer);
        }

        // special handling for ElementType
        if (element is ElementType elementType)
        {
            if (elementType is MEPSystemType)
            {
                if (elementType.Category.Id.ConvertedValueAsInt() == (int)BuiltInCategory.OST_DuctSystem)
                {
                    return GetResourceBitmap("Family.DuctSystem.png");
                }

                if (elementType.Category.Id.ConvertedValueAsInt() == (int)BuiltInCategory.OST_PipingSystem)
                {
                    return GetResourceBitmap("Family.PipingSystem.png");
                }

                // MEP system types other than duct and piping systems have no preview.
                return null;
            }

            if (elementType is DimensionType dimensionType)
            {
                // Dimension families are matched by their English family name prefix; a family
                // matching none of these falls out of the branch and the method returns null.
                if (dimensionType.FamilyName.StartsWith("Radial"))
                {
                    return GetResourceBitmap("DimensionType.Radial.png");
                }

                if (dimensionType.FamilyName.StartsWith("Angular"))
                {
                    return GetResourceBitmap("DimensionType.Angular.png");
                }

                if (dimensionType.FamilyName.StartsWith("Diameter"))
                {
                    return GetResourceBitmap("DimensionType.Diameter.png");
                }

                if (dimensionType.FamilyName.StartsWith("Arc Length"))
                {
                    return GetResourceBitmap("DimensionType.ArcLength.png");
                }

                if (dimensionType.FamilyName == "Spot Coordinate")
                {
                    return GetResourceBitmap("DimensionType.SpotCoordinate.png");
                }

                if (dimensionType.FamilyName == "Spot Elevation")
                {
                    return GetResourceBitmap("DimensionType.SpotElevation.png");
                }

                if (dimensionType.FamilyName == "Spot Slope")
                {
                    return GetResourceBitmap("DimensionType.SpotSlope.png");
                }
            }
            else
            {
                // Any element type in the detail components category, which includes filled region
                // types, gets the bundled filled region icon instead of a Revit preview.
                if (element.GetBuiltInCategoryId() == (int)BuiltInCategory.OST_DetailComponents)
                {
                    return GetResourceBitmap("Misc.FilledRegion.png");
                }

                return elementType.GetPreviewImage(size);
            }
        }

        // ViewSchedule is tested before View because a schedule is also a View.
        if (element is ViewSchedule viewSchedule)
        {
            return viewSchedule.GetPreviewThumbnail();
        }

        if (element is View view)
        {
            return view.GetPreviewThumbnail();
        }

        // special handling for FillPatternElement
        if (addFrame && element is FillPatternElement fillPatternElement)
        {
            var revitContainerProjectFactory = new RevitContainerProjectFactory(Common.GetCloneObject(), Common.GetCloneUiApp().Application);
            var revitProjectContainer = revitContainerProjectFactory.CreateRevitProject();
            return ElementExtensions.GetFillPatternElementImage(fillPatternElement, revitProjectContainer);
        }

        // special handling for Material
        if (element is Material material)
        {
            return ElementExtensions.GetMaterialImage(material);
        }

        return null;
    }

    /// <summary>
    /// Method to return a system.drawing bitmap representation of a FillPatternElement which can be used to render a material swatch (256x256)
    /// </summary>
    /// <param name="fillPatternElement">The input for which to retrieve an image</param>
    /// <param name="document">The document in which the action will be performed</param>
    /// <param name="addFrame">Whether or not to add a frame or not</param>
    private static Bitmap GetFillPatternElementImage(FillPatternElement fillPatternElement, Document document, bool addFrame = true)
    {
        Bitmap returnVal = null;
        // All changes are made inside one transaction; it is committed before rendering so the
        // preview reflects the new pattern, and any unexpected exception rolls it back before
        // rethrowing.
        using (var transaction = new Transaction(document, "Update Fill Pattern"))
        {
            try
            {
                transaction.Start();
                // Assumes the target document holds at least one FilledRegionType; First throws
                // InvalidOperationException on an empty result, which the general catch rolls back
                // and rethrows.
                var drafting = new FilteredElementCollector(document).OfClass(typeof(FilledRegionType)).WhereElementIsElementType().ToElements().First();
                var targetType = drafting as FilledRegionType;
                var viewCollector = new FilteredElementCollector(document).OfClass(typeof(View));
                // SingleOrDefault returns null when no view has this name and throws if more than
                // one does; a null view yields a null image rather than an exception.
                var view = viewCollector.Cast<View>().SingleOrDefault(x => x.Name == "TelbezoFillPatternTempView");
                var parameter = targetType?.get_Parameter(BuiltInParameter.FILL_PATTERN_ID_PARAM);
                // The pattern is duplicated into the target document so the filled region type
                // there can point at it by id; the source element's id is not valid in this
                // document.
                var newFillPatternElement = FillPatternElement.Create(document, fillPatternElement.GetFillPattern());
                if (parameter != null)
                {
                    parameter.Set(newFillPatternElement.Id);
                    transaction.Commit();
                    returnVal = view?.GetPreviewImage(addFrame);
                }
                else
                {
                    transaction.Commit();
                    return null;
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                // A Revit ArgumentException still commits whatever was done so far and reports no
                // image instead of failing the caller.
                transaction.Commit();
                return null;
            }
            catch
            {
                if (transaction.HasStarted())
                    transaction.RollBack();

                throw;
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Method to return a system.drawing bitmap representation of a TextNoteType (256x256)
    /// </summary>
    /// <param name="noteType">The input for which to retrieve an image</param>
    /// <param name="document">The document in which the action will be performed</param>
    private static Bitmap GetImageForTextNoteType(TextNoteType noteType, Document document)
    {
        Bitmap returnVal = null;
        using (var transaction = new Transaction(document, "Update Elem Properties"))
        {
            try
            {
                transaction.Start();
                var viewCollector = new FilteredElementCollector(document);
                // Assumes the document already contains at least one placed TextNote; its type is
                // swapped to the copied one so the named view renders the new style.
                var targetType = viewCollector.OfClass(typeof(TextNote)).WhereElementIsNotElementType().ToElements().First() as TextNote;
                var viewCollector2 = new FilteredElementCollector(document).OfClass(typeof(View));
                var view = viewCollector2.Cast<View>().SingleOrDefault(x => x.Name == "TelbezoElementTempView");

                var list = new List<ElementId>
                {
                    noteType.Id
                };
                // The type is copied from the active document of the cloned UI application into
                // the render document; CopyElements returns the new ids in the target document.
                var sourceView = Common.GetCloneUiApp().ActiveUIDocument.Document;
                var option = new CopyPasteOptions();
                var newTypeId = ElementTransformUtils.CopyElements(sourceView, list, document, Transform.Identity, option).FirstOrDefault();

                // If nothing was copied, newTypeId is null and the pattern match fails, so the
                // method commits and returns null.
                if (document.GetElement(newTypeId) is TextNoteType textNoteType)
                {
                    if (targetType != null) targetType.TextNoteType = textNoteType;
                    //height / 48
                    var builtInParameter = BuiltInParameter.TEXT_SIZE;

                    // When no TextNote exists the transaction is never committed here and is
                    // rolled back on dispose, so the result stays null.
                    if (targetType != null)
                    {
                        var parameter = targetType.TextNoteType.get_Parameter(builtInParameter);
                        const double heightParam = 1.0 / 48;
                        parameter.Set(heightParam);
                        transaction.Commit();
                        returnVal = view?.GetPreviewImage(true);
                    }
                }
                else
                {
                    transaction.Commit();
                    return null;
                }
            }
            catch
            {
                if (transaction.HasStarted())
                    transaction.RollBack();

                throw;
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Method to return a system.drawing bitmap representation of a FilledRegionType (256x256)
    /// </summary>
    /// <param name="filledRegionType">The input for which to retrieve an image</param>
    /// <param name="document">The document in which the action will be performed</param>
    private static Bitmap GetLineStyleImageForFilledRegionType(FilledRegionType filledRegionType, Document document)
    {
        Bitmap returnVal = null;
        using (var transaction = new Transaction(document, "Update Elem Properties"))
        {
            try
            {
                transaction.Start();
                var viewCollector = new FilteredElementCollector(document);
                // Assumes at least one FilledRegionType exists in the render document; its
                // patterns, colours and line weight are overwritten with those of the copied type.
                var targetType = viewCollector.OfClass(typeof(FilledRegionType)).WhereElementIsElementType().ToElements().First() as FilledRegionType;
                var viewCollector2 = new FilteredElementCollector(document).OfClass(typeof(View));
                var view = viewCollector2.Cast<View>().SingleOrDefault(x => x.Name == "TelbezoFilledRegionTempView");

                var sourceView = Common.GetCloneUiApp().ActiveUIDocument.Document;
                var option = new CopyPasteOptions();

                var list = new List<ElementId>
                {
                    filledRegionType.Id
                };
                var newTypeId = ElementTransformUtils.CopyElements(sourceView, list, document, Transform.Identity, option).FirstOrDefault();

                if (document.GetElement(newTypeId) is FilledRegionType fillRegionType)
                {
                    if (targetType != null)
                    {
                        targetType.ForegroundPatternId = fillRegionType.ForegroundPatternId;
                        targetType.BackgroundPatternId = fillRegionType.BackgroundPatternId;
                        targetType.ForegroundPatternColor = fillRegionType.ForegroundPatternColor;
                        targetType.BackgroundPatternColor = fillRegionType.BackgroundPatternColor;
                        targetType.LineWeight = fillRegionType.LineWeight;
                    }
                }

                // Commits even when the copy did not produce a FilledRegionType, so the preview
                // then shows the target type unchanged.
                transaction.Commit();
                // Unlike the other render helpers there is no null check here, so a missing
                // "TelbezoFilledRegionTempView" surfaces as an exception through the catch.
                returnVal = view.GetPreviewImage(true);
            }
            catch
            {
                if (transaction.HasStarted())
                    transaction.RollBack();

                throw;
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Method to return a byte[] representation of the element supplied  (256x256)
    /// </summary>
    /// <param name="element">The input for which to retrieve an image</param>
    /// <param name="addFrame">True to add a 3D frame around the element's image based on whether or not it supports it, false to not</param>
    internal static byte[] GetPreviewImageBytes(this Element element, bool addFrame)
    {
        return element.GetPreviewImageBytes(new Size(256, 256), addFrame);
    }

    /// <summary>
    /// Method to return a byte[] representation of the element supplied (size provided)
    /// </summary>
    /// <param name="element">The input for which to retrieve an image</param>
    /// <param name="size">The size of the image to retrieve</param>
    /// <param name="addFrame">True to add a 3D frame around the element's image based on whether or not it supports it, false to not</param>
    private static byte[] GetPreviewImageBytes(this Element element, Size size, bool addFrame)
    {
        var img = element.GetPreviewImage(size, addFrame);

        // A null image passes through as null rather than an empty array.
        return img == null ? null : ImageUtils.ConvertToBytes(img);
    }

    /// <summary>
    /// Method to return a System.Windows.Media.Imaging bitmap representation of the element supplied (256x256)
    /// </summary>
    /// <param name="element">The input for which to retrieve an image</param>
    /// <param name="addFrame">True to add a 3D frame around the element's image based on whether or not it supports it, false to not</param>
    internal static BitmapImage GetPreviewImageBitMapImage(this Element element, bool addFrame)
    {
        var img = element.GetPreviewImage(addFrame);

        return img == null ? null : ImageUtils.ConvertToBitmapImage(img);
    }

    /// <summary>
    /// Get the category from a child element. Added for crash handling. Returns null if exception retreiving category is encountered.
    /// </summary>
    /// <param name="element">Element for which to retrieve the category</param>
    /// <returns></returns>
    private static Category GetCategory(this Element element)
    {
        if (element == null)
        {
            return null;
        }

        try
        {
            // Reading Category can throw for some elements; any exception is treated as having no
            // category.
            return element.Category;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Method to return a system.drawing bitmap representation of a Material (256x256)
    /// </summary>
    /// <param name="material">The input for which to retrieve an image</param>
    private static System.Drawing.Bitmap GetMaterialImage(Material material)
    {
        RevitProjectMaterialService svc = new();
        ResourceFileData materialAssetFileInfo = svc.GetMaterialAssetImageInfo(material);
        FileInfo materialAsset = null;
        if (materialAssetFileInfo != null)
        {
            materialAsset = svc.FindMaterialAssetFile(materialAssetFileInfo);
        }

        if (materialAsset != null)
        {
            // Asset images are loaded at their own size, not the 256 by 256 of the fallback
            // swatch.
            return new System.Drawing.Bitmap(materialAsset.FullName);
        }

        // fallback is a swatch filled with the material's color
        try
        {
            var img = new System.Drawing.Bitmap(256, 256);
            using (var g = Graphics.FromImage(img))
            {
                // The material colour is drawn fully opaque; any transparency setting of the
                // material is not reflected.
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(255, material.Color.Red, material.Color.Green, material.Color.Blue)))
                {
                    g.FillRectangle(brush, 0, 0, 256, 256);
                }
            }
            return img;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Method to return a system.drawing bitmap of an embedded resource image
    /// </summary>
    /// <param name="element">The name of the resource, relative to the resources folder</param>
    private static System.Drawing.Bitmap GetResourceBitmap(string element)
    {
        // The name is appended to the assembly's resource prefix, for example
        // "Misc.FilledRegion.png" becomes
        // "TELBEZO.Revit.Extensions2025.Resources.Misc.FilledRegion.png".
        return ImageUtils.ConvertToBitmap("TELBEZO.Revit.Extensions2025.Resources." + element);
    }
}
