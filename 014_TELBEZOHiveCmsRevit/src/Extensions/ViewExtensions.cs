/*
 * Produces preview bitmaps of views and copies drafting views, with their detail elements, between
 * documents. A schedule is previewed by placing it on a temporary sheet in one transaction, taking
 * that sheet's preview, and deleting the sheet in a second transaction. Any other view is exported
 * as a PNG into a random temporary folder and loaded into memory. Both CopyTo overloads copy the
 * view element first, then copy the curve ids chosen by GetCurveIds from the source view into the
 * copied view. CheckIsAcceptableToCreateThumbnail and CheckHasView decide whether a view or sheet
 * qualifies for a thumbnail.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static class ViewExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bitmap GetPreviewThumbnail(this ViewSchedule view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            // A view template yields no thumbnail.
            if (view.IsTemplate)
                return null;

            ViewSheet newSheet = null;
            using (Transaction trans = new Transaction(view.Document))
            {
                trans.Start("Create ViewSheet");

                try
                {
                    // Passing InvalidElementId creates the sheet without a title block, so only
                    // the schedule shows on it.
                    newSheet = ViewSheet.Create(view.Document, ElementId.InvalidElementId);
                    ScheduleSheetInstance.Create(view.Document, newSheet.Id, view.Id, XYZ.Zero);

                    trans.Commit();
                }
                catch
                {
                    // On failure, the transaction is rolled back so no half-built sheet remains,
                    // and the exception is rethrown to the caller.
                    if (trans.HasStarted())
                        trans.RollBack();
                    throw;
                }
            }

            // newSheet is a ViewSheet, not a ViewSchedule, so this binds to the View overload and
            // exports the committed sheet as an image.
            var previewThumbnail = newSheet.GetPreviewThumbnail();

            using (Transaction trans = new Transaction(view.Document))
            {
                trans.Start("Delete ViewSheet");

                try
                {
                    // If deleting the sheet fails, the exception propagates and the thumbnail
                    // already taken is discarded.
                    view.Document.Delete(newSheet.Id);

                    trans.Commit();
                }
                catch
                {
                    if (trans.HasStarted())
                        trans.RollBack();
                    throw;
                }
            }

            return previewThumbnail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bitmap GetPreviewThumbnail(this View view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            if (view.IsTemplate)
                return null;

            Bitmap thnBitmap = null;

            // A random folder name keeps separate exports apart, and lets the later *.png search
            // see only this export's output.
            var baseDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(baseDirectory);

                // The exported file is located afterwards by searching the folder rather than by
                // assuming this exact name.
                var imageName = Path.Combine(baseDirectory, Path.GetFileNameWithoutExtension("preview"));

                // PixelSize 512 with a horizontal fit sets the image width to 512 pixels.
                var imgOptions = new ImageExportOptions
                {
                    FilePath = imageName,
                    ExportRange = ExportRange.SetOfViews,
                    HLRandWFViewsFileType = ImageFileType.PNG,
                    ShadowViewsFileType = ImageFileType.PNG,
                    PixelSize = 512,
                    FitDirection = FitDirectionType.Horizontal,
                    ShouldCreateWebSite = false,
                    ZoomType = ZoomFitType.FitToPage,
                    ImageResolution = ImageResolution.DPI_72
                };
                imgOptions.SetViewsAndSheets(new List<ElementId>() { view.Id });
                view.Document.ExportImage(imgOptions);

                // If the export produced no PNG, imageName is null and the method returns null.
                imageName = Directory.GetFiles(baseDirectory, "*.png").FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(imageName) && File.Exists(imageName))
                {
                    // A Bitmap loaded from a file keeps that file locked, so it is copied into a
                    // new Bitmap and disposed; this lets the folder be deleted in the finally
                    // block.
                    using (var tempBitmap = new Bitmap(imageName))
                    {
                        thnBitmap = new Bitmap(tempBitmap);
                    }
                }
            }
            finally
            {
                // Cleanup errors are swallowed so they cannot replace the result or an exception
                // already in flight.
                try
                {
                    if (Directory.Exists(baseDirectory))
                    {
                        Directory.Delete(baseDirectory, true);
                    }
                }
                catch
                {
                    // ignored
                }
            }

            return thnBitmap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ElementId CopyTo(this ViewDrafting view, Document document, CopyPasteOptions options)
        {
            // Single() throws unless the copy reports exactly one id. The view's own elements are
            // copied afterwards, view to view.
            var groupId = Autodesk.Revit.DB.ElementTransformUtils.CopyElements(view.Document, new List<ElementId> { view.Id }, document, Autodesk.Revit.DB.Transform.Identity, options).Single();

            var copiedView = document.GetElement(groupId) as ViewDrafting;
            // If the copied element is not a ViewDrafting, only the view is copied and its id is
            // still returned.
            if (copiedView != null)
            {
                var ids = view.GetCurveIds();
                Autodesk.Revit.DB.ElementTransformUtils.CopyElements(view, ids, copiedView, Autodesk.Revit.DB.Transform.Identity, options);
            }

            return groupId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ElementId CopyTo(this ViewDrafting view, Document destinationDocument, Document buildInDocument, CopyPasteOptions options)
        {
            ElementId result = null;

            using (Transaction t = new Transaction(destinationDocument))
            {
                t.Start("Copy Drafting View");

                // The copy runs in a subtransaction on buildInDocument, nested inside a
                // transaction on destinationDocument.
                using (SubTransaction s = new SubTransaction(buildInDocument))
                {
                    s.Start();
                    result = Autodesk.Revit.DB.ElementTransformUtils.CopyElements(view.Document, new List<ElementId> { view.Id }, buildInDocument, Autodesk.Revit.DB.Transform.Identity, options).Single();

                    var copiedView = buildInDocument.GetElement(result) as ViewDrafting;
                    if (copiedView != null)
                    {
                        var ids = view.GetCurveIds();
                        Autodesk.Revit.DB.ElementTransformUtils.CopyElements(view, ids, copiedView, Autodesk.Revit.DB.Transform.Identity, options);
                    }
                    s.Commit();
                }
                // The outer transaction is rolled back rather than committed; the method returns
                // the id assigned during the copy.
                t.RollBack();
            }

            return result;
        }

        /// <summary>
        /// Collects the elements of the drafting view that have a valid category other than Invisible Lines,
        /// leaving out the DetailLines returned by GetHiddenLineIds.
        /// </summary>
        /// <returns>The list of element Ids.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ElementId> GetCurveIds(this ViewDrafting view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            var collector =
                new FilteredElementCollector(view.Document, view.Id);

            // The second argument true inverts each category filter, so the AND keeps only
            // elements whose category is valid and is not Invisible Lines.
            var eCat = new ElementCategoryFilter(ElementId.InvalidElementId, true);
            var bCat = new ElementCategoryFilter(BuiltInCategory.OST_InvisibleLines, true);
            var filter = new LogicalAndFilter(eCat, bCat); //the categories need to be valid and not invisible lines
            collector.WherePasses(filter);

            var visibleElementIds = collector.ToElementIds().ToList();

            // Detail lines whose curve visibility is Invisible are subtracted; Except also removes
            // duplicate ids from the result.
            var hiddenElementIds = GetHiddenLineIds(view).ToList();

            if (hiddenElementIds.Any())
            {
                return visibleElementIds.Except(hiddenElementIds).ToList();
            }

            return visibleElementIds;
        }

        /// <summary>
        /// Collects the DetailLines of the drafting view with Category Lines whose visibility is not Invisible
        /// and returns their Ids in a List.
        /// </summary>
        /// <returns>The list of DetailLine Ids</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ElementId> GetHiddenLinesIds(this ViewDrafting view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            var detailLines = new List<ElementId>();
            var detailCurves = new FilteredElementCollector(view.Document, view.Id).OfClass(typeof(CurveElement)).OfCategory(BuiltInCategory.OST_Lines);

            foreach (var item in detailCurves)
            {
                // The pattern match skips CurveElements on the Lines category that are not
                // DetailLines.
                if (item is DetailLine detailLine && detailLine.GeometryCurve.Visibility != Visibility.Invisible)
                    detailLines.Add(detailLine.Id);
            }

            return detailLines;
        }

        /// <summary>
        /// Collects the DetailLines of the drafting view with Category Lines whose visibility is Invisible
        /// and returns their Ids in a List.
        /// </summary>
        /// <returns>The list of DetailLine Ids</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ElementId> GetHiddenLineIds(this ViewDrafting view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            var detailLines = new List<ElementId>();
            var detailCurves = new FilteredElementCollector(view.Document, view.Id).OfClass(typeof(CurveElement)).OfCategory(BuiltInCategory.OST_Lines);

            foreach (var item in detailCurves)
            {
                if (item is DetailLine detailLine && detailLine.GeometryCurve.Visibility == Visibility.Invisible)
                    detailLines.Add(detailLine.Id);
            }

            return detailLines;
        }

        /// <summary>
        /// Collects the DetailCurves of the drafting view with Category Invisible Lines that are not marked
        /// as not visible in view, and returns their Ids in a List.
        /// </summary>
        /// <returns>The list of DetailCurve Ids</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ElementId> GetInvisibleLineIds(this ViewDrafting view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            var detailLines = new List<ElementId>();
            var detailCurves = new FilteredElementCollector(view.Document, view.Id).OfClass(typeof(CurveElement)).OfCategory(BuiltInCategory.OST_InvisibleLines);

            foreach (var item in detailCurves)
            {
                // Only DetailCurves are kept here; other CurveElements on the Invisible Lines
                // category are skipped.
                if (item is DetailCurve detailLine && detailLine.GeometryCurve.Visibility != Visibility.NotVisibleInView)
                    detailLines.Add(detailLine.Id);
            }

            return detailLines;
        }

        /// <summary>
        /// Verifies that every view placed on the sheet is a drafting view, a rendering or a legend.
        /// </summary>
        /// <returns>True if all placed views are drafting views, renderings or legends, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckHasView(this ViewSheet sheet)
        {
            // A null sheet is not acceptable.
            if (sheet == null)
            {
                return false;
            }

            var placedViewIds = sheet.GetAllPlacedViews();

            // A sheet with no placed views passes this loop and returns true.
            foreach (var id in placedViewIds)
            {
                // The direct cast throws InvalidCastException if an id does not resolve to a View.
                var view = (View)sheet.Document.GetElement(id);
                if (view.ViewType != ViewType.DraftingView && view.ViewType != ViewType.Rendering && view.ViewType != ViewType.Legend)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The view's name, or Constants.MSG_ERROR_RetrievingName when it cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetName(this View view)
        {
            try
            {
                // Reading Name can throw for some views; any exception is replaced by the constant
                // message.
                return view.Name;
            }
            catch
            {
                return Constants.MSG_ERROR_RetrievingName;
            }
        }

        /// <summary>
        /// Verifies the view is a regular view (not a sheet or view template) or is a sheet whose placed views
        /// are all drafting views, renderings or legends.
        /// </summary>
        /// <returns>True if a regular view or such a sheet, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsAcceptableToCreateThumbnail(this View view)
        {
            if (view == null)
            {
                return false;
            }

            if (view.IsTemplate)
            {
                return false;
            }

            // Sheets qualify only if their placed views qualify; any other non-template view,
            // schedules included, returns true.
            if (view is ViewSheet viewSheet)
            {
                return viewSheet.CheckHasView();
            }

            return true;
        }
    }
}
