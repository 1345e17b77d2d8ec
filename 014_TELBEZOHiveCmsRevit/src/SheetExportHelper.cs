/*
 * Copies a sheet, the drafting and legend views placed on it and their view-specific contents into
 * another document, then recreates the sheet's viewports there. GatherAllElements walks the sheet
 * depth-first and returns one ViewAndDependents per view, with the sheet last.
 * CopyAllViewSpecificElements copies the viewport types and each view into the target, stripping
 * viewports from the source views inside a source transaction that it rolls back.
 * FixViewportLabels then copies the sheet's own dependents and calls CreateNewViewport for each
 * recorded viewport. CreateNewViewport places a temporary detail line in the copied view, creates
 * the viewport, and repeats the placement with an adjusted line when the label outline differs
 * from the source; it copies the view's dependents afterwards and deletes the line. The
 * target-side work runs in SubTransactions, so the target document needs an open transaction.
 */
using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Revit.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// A utility class to export a sheet along with all the dependents to a different document.
    /// </summary>
    internal class SheetExportHelper
    {
        /// <summary>
        /// Static function for exporting a sheet and all embedded drafting views to a separate document.
        /// All source and destination documents are LOADED.
        /// </summary>
        /// <param name="viewSheet">The view sheet to export.  Drafting views on this sheet (via viewports) will be exported as well.</param>
        /// <param name="targetDoc">The target document</param>
        /// <param name="filterCategoryIds">Ids of viewports that are not exported.</param>
        /// <returns>The Sheet that was created in the target doc</returns>
        internal static Autodesk.Revit.DB.ViewSheet ExportSheetAndAllEmbeddedContent(
            Autodesk.Revit.DB.ViewSheet viewSheet, Document targetDoc, System.Collections.Generic.List<int> filterCategoryIds)
        {
            Autodesk.Revit.DB.Document sourceDocument = viewSheet.Document;
            // Filled by GatherAllElements with the type ids of the kept viewports;
            // CopyAllViewSpecificElements copies these into the target before any view.
            var allSourceElementIds = new System.Collections.Generic.HashSet<Autodesk.Revit.DB.ElementId>();

            // The order of the three steps matters: the copied views must exist in the target
            // before viewports that reference their ids can be created there.
            var viewAndDependentsList = GatherAllElements(viewSheet, allSourceElementIds, filterCategoryIds);
            CopyAllViewSpecificElements(viewSheet.Document, targetDoc, viewAndDependentsList, allSourceElementIds);
            FixViewportLabels(sourceDocument, targetDoc, viewAndDependentsList);

            // GatherAllElements reverses its list, so the sheet, which it visits first, ends up
            // last; the cast yields null when no copied View was found for the sheet.
            var resultSheet = (from v in viewAndDependentsList select v.NewView).LastOrDefault() as Autodesk.Revit.DB.ViewSheet;
            return resultSheet;
        }

        /// <summary>
        /// Works only on the last entry, the sheet: it copies the sheet's view-specific dependents
        /// view-to-view onto the new sheet, then recreates each recorded viewport against the
        /// matching copied view, all inside one SubTransaction on the target.
        /// </summary>
        private static void FixViewportLabels(Document sourceDocument, Document targetDoc, List<ViewAndDependents> classifiedElements)
        {
            var options = CreateCopyPasteOptions();

            var sheetClassification = classifiedElements.LastOrDefault();
            if (sheetClassification?.NewView != null)
            {
                using (var st = new SubTransaction(targetDoc))
                {
                    st.Start();
                    // Guarded because CopyElements rejects an empty id collection.
                    if (sheetClassification.SourceDependentIds.Any())
                    {
                        ElementTransformUtils.CopyElements(
                            sheetClassification.SourceView,
                            sheetClassification.SourceDependentIds,
                            sheetClassification.NewView, Transform.Identity, options);
                    }

                    foreach (var viewport in sheetClassification.Viewports)
                    {
                        // Finds the entry whose source view is the one this viewport shows; every
                        // recorded viewport's view was pushed onto the walk stack when it was
                        // first seen, so such an entry exists.
                        var targetViewportsElements = (from it in classifiedElements where it.SourceView.Id.Equals(viewport.ViewId) select it).FirstOrDefault();
                        CreateNewViewport(options, sheetClassification, viewport, targetViewportsElements);
                    }
                    st.Commit();
                }
            }
        }

        /// <summary>
        /// Revit seems to dislike copying viewport labels from the host view to the Sheet View.
        /// This method works around this weirdness.  The label must be scaled and shifted to match.
        ///
        /// First: worth noting that this code creates and deletes detail curves just so their end
        /// points provide an accurate source location.  This was just an elegant way to work around
        /// the coordinate transformations.
        /// </summary>
        private static Autodesk.Revit.DB.Viewport CreateNewViewport  (
            Autodesk.Revit.DB.CopyPasteOptions tx,
            ViewAndDependents sourceClassification,
            Autodesk.Revit.DB.Viewport sourceViewport,
            ViewAndDependents destinationDrawingClassification)
        {
            // sourceClassification is the sheet's entry, whose NewView receives the viewport;
            // destinationDrawingClassification is the placed view's entry, whose NewView gets the
            // temporary line; tx is used only as copy options.
            var fromDocument = sourceClassification.SourceView.Document;
            var destDocument = sourceClassification.NewView.Document;
            // Label corner deviation and width ratio within this amount of the source leave the
            // first placement in place.
            var tolerance = 0.00001;

            // Parameters whose id matches one of these values are not copied by
            // CopyParameterValues.
            var categoryIdsToSkip = new HashSet<int>()
            {
                -1005112,
                -1005203
            };
            var viewportCategoryIds = ViewportCategoryIds();

            // The original location of the viewports box center
            DetailCurve dummyline = null;
            // The viewport stays at the source box centre if the try block fails before this point
            // is recomputed.
            var originalLayoutPoint = sourceViewport.GetBoxCenter();
            try
            {
                var sourceBoundingBox = destinationDrawingClassification.SourceView.Outline;
                var sourceViewScale = destinationDrawingClassification.SourceView.Scale;
                var sourceOutline = sourceViewport.GetBoxOutline();
                // zFlatten is half the horizontal gap between the viewport box and the view's
                // outline; for example, a box 1.2 wide around an outline 1.0 wide gives 0.1. It is
                // taken off both ends of the label length below.
                var zFlatten = (sourceOutline.MaximumPoint.X - sourceOutline.MinimumPoint.X - sourceBoundingBox.Max.U + sourceBoundingBox.Min.U) / 2.0;
                var labelSrcOutline = sourceViewport.GetLabelOutline();

                // Line stub out location
                // Vector between Viewport Dimensions Box Corner and Viweport line Corner
                var scaledOutOffsetVector = labelSrcOutline.MinimumPoint - sourceOutline.MinimumPoint;
                // Length of Line, in feet when view scale is 1:1
                var useScaledLineLength = (labelSrcOutline.MaximumPoint.X - labelSrcOutline.MinimumPoint.X - 2 * zFlatten) * sourceViewScale;
                // Label offsets are in sheet units; multiplying by the view scale converts them to
                // the view's own units. For example, an offset of (0.1, -0.05) at scale 50 becomes
                // (5, -2.5), and a label 0.5 wide with zFlatten 0.1 gives a line length of (0.5 -
                // 0.2) * 50 = 15.
                var outlineOffsetVector = scaledOutOffsetVector.Multiply(sourceViewScale);

                // Scaled origin offset = box corner offset + ( box.min - csbox.min ) * viewscale
                var newLineOriginOffset = new XYZ(
                    sourceBoundingBox.Min.U * sourceViewScale,
                    sourceBoundingBox.Min.V * sourceViewScale, -outlineOffsetVector.Z) + outlineOffsetVector;
                // The negated Z in the origin cancels the offset's Z, so the line lies at Z = 0
                // and runs along +X. With outline (0, 0) to (1, 1) and the numbers above, it goes
                // from (5, -2.5) to (20, -2.5). The layout point then becomes the source box
                // centre plus (12.5, -2.5) / 50 - (0.5, 0.5), that is, plus (-0.25, -0.55).
                var newLine = Line.CreateBound(
                    newLineOriginOffset,
                    newLineOriginOffset + (XYZ.BasisX).Multiply(useScaledLineLength));

                // Bounding Box Center
                var boundsCenter = (sourceBoundingBox.Max + sourceBoundingBox.Min) / 2.0;
                // Center of the viewport for the new sheet is bounding box center scaled & positioned at the line midpoint
                originalLayoutPoint = sourceViewport.GetBoxCenter() + ((newLine.Evaluate(0.5, true) / sourceViewScale) - new XYZ(boundsCenter.U, boundsCenter.V, 0));

                // The line is drawn in the copied view in the target document, not in the source
                // view.
                dummyline = destDocument.Create.NewDetailCurve(
                    destinationDrawingClassification.NewView,
                    newLine);
                // Deletes every other view-specific, categorized element outside the viewport
                // category set from the copied view, so the view holds little besides the line
                // when the viewport is created; the source dependents are copied back in the
                // finally block below.
                RemoveElementsOfTypeBesides(destinationDrawingClassification.NewView, dummyline.Id, viewportCategoryIds);
            }
            catch
            {
                // If any geometry step or the line creation fails, the view's dependents are
                // copied straight away; when dummyline is still null, no label adjustment follows.
                if (destinationDrawingClassification.SourceDependentIds.Any())
                {
                    ElementTransformUtils.CopyElements(
                    destinationDrawingClassification.SourceView,
                    destinationDrawingClassification.SourceDependentIds,
                    destinationDrawingClassification.NewView, Transform.Identity, tx);
                }
            }

            // Create the new target viewport
            var newViewport = CreateViewportInDrawing(
                fromDocument,
                destDocument, sourceClassification, sourceViewport, destinationDrawingClassification,
                originalLayoutPoint,
                categoryIdsToSkip);

            // Now fixup the labels create magic line, then descale and move into box position.
            if (dummyline != null)
            {
                try
                {
                    // Both label outlines are in sheet coordinates; the source one is the
                    // reference the new label is compared against.
                    var newfittingOutline = newViewport.GetLabelOutline();
                    var genericOutlineAfterFixups = sourceViewport.GetLabelOutline();
                    /// Offset between original dims and created dims, which may be bigger
                    var originalDimDeviation = sourceViewport.GetLabelOutline().MinimumPoint - newfittingOutline.MinimumPoint;
                    // Ratio of label widths. For example, a source label 0.5 wide and a new one
                    // 0.4 wide give 1.25, which stretches the line from 15 to 18.75 below.
                    var scaleFactor = (genericOutlineAfterFixups.MaximumPoint.X - genericOutlineAfterFixups.MinimumPoint.X) / (newfittingOutline.MaximumPoint.X - newfittingOutline.MinimumPoint.X);
                    // A second placement is made only when the widths differ or the lower-left
                    // label corners are further apart than the tolerance.
                    if (Math.Abs(scaleFactor - 1) > tolerance || originalDimDeviation.GetLength() > tolerance)
                    {
                        var scalingView = destinationDrawingClassification.NewView.Scale;
                        var targetLineEnd = ((CurveElement)dummyline).GeometryCurve.GetEndPoint(0);
                        var scaledTargetLength = ((CurveElement)dummyline).GeometryCurve.Length;

                        /// Target end position is offset from current end (by scaled deviation)
                        var targetLineEndDescaled = targetLineEnd + originalDimDeviation.Multiply(scalingView);
                        scaledTargetLength = (scaledTargetLength * scaleFactor);
                        var adjustedLine = Line.CreateBound(
                            targetLineEndDescaled,
                            targetLineEndDescaled + (XYZ.BasisX).Multiply(scaledTargetLength));
                        // The first viewport is deleted before the replacement line is created.
                        // RemoveElementsOfTypeBesides then keeps only the new line, which can
                        // remove the first line too, since its id is no longer the one skipped.
                        destDocument.Delete(newViewport.Id);
                        dummyline = destDocument.Create.NewDetailCurve(
                            destinationDrawingClassification.NewView, adjustedLine);

                        RemoveElementsOfTypeBesides(destinationDrawingClassification.NewView, dummyline.Id, viewportCategoryIds);

                        var boundingBoxUV = destinationDrawingClassification.SourceView.Outline;
                        var boundsCenterUV = (boundingBoxUV.Max + boundingBoxUV.Min) / 2.0;

                        // Same centring formula as the first placement, now using the adjusted
                        // line's midpoint and the copied view's scale.
                        var finalNewViewportOffset = (
                            sourceViewport.GetBoxCenter() + ((adjustedLine.Evaluate(0.5, true) / scalingView) -
                                             new XYZ(boundsCenterUV.U, boundsCenterUV.V, 0)));
                        newViewport = CreateViewportInDrawing(
                            fromDocument,
                            destDocument, sourceClassification, sourceViewport, destinationDrawingClassification,
                            finalNewViewportOffset, categoryIdsToSkip);
                    }
                }
                catch { }
                finally
                {
                    // Runs whether or not the adjustment succeeded: the view's dependents are
                    // copied only after the viewport has been placed, and then the current
                    // temporary line is deleted.
                    if (destinationDrawingClassification.SourceDependentIds.Any())
                    {
                        ElementTransformUtils.CopyElements(
                            destinationDrawingClassification.SourceView,
                            destinationDrawingClassification.SourceDependentIds,
                            destinationDrawingClassification.NewView, Transform.Identity, tx);
                    }
                    destDocument.Delete(dummyline.Id);
                }
            }
            return newViewport;
        }

        /// <summary>
        /// Category id set that ElementFilter excludes; shared by the gatherer and the view
        /// clean-up before each placement.
        /// </summary>
        private static HashSet<int> ViewportCategoryIds()
        {
            return new HashSet<int> { -2000278 };
        }

        /// <summary>
        /// For each writable parameter on the new viewport, takes the first source parameter that
        /// has a value, is not in the skip set, and has the same name (ignoring case) and the same
        /// storage type. The nested scan grows with the product of both parameter counts.
        /// </summary>
        private static void CopyParameterValues(
            Autodesk.Revit.DB.Viewport fromElement,
            Autodesk.Revit.DB.Viewport toElement,
            HashSet<int> categoryIdsToSkip)
        {
            foreach (Parameter toParm in toElement.Parameters)
            {
                if (!toParm.IsReadOnly)
                {
                    foreach (Parameter fromParm in fromElement.Parameters)
                    {
                        if (fromParm.HasValue &&
                            !categoryIdsToSkip.Contains(fromParm.Id.ConvertedValueAsInt()) &&
                            string.Equals(fromParm.Definition.Name, toParm.Definition.Name,
                            StringComparison.InvariantCultureIgnoreCase) &&
                            fromParm.StorageType == toParm.StorageType)
                        {
                            try
                            {
                                switch (fromParm.StorageType)
                                {
                                    case StorageType.Double:
                                        toParm.Set(fromParm.AsDouble());
                                        break;

                                    case StorageType.Integer:
                                        toParm.Set(fromParm.AsInteger());
                                        break;

                                    case StorageType.String:
                                        toParm.Set(fromParm.AsString());
                                        break;

                                    // Remaining storage types, such as ElementId, are transferred
                                    // through their display string.
                                    default:
                                        toParm.SetValueString(fromParm.AsValueString());
                                        break;
                                }
                                // Stops at the first source parameter that was set; a failed Set
                                // drops into the catch, and the next matching source parameter is
                                // tried.
                                break;    // We did not skip this parm
                            }
                            catch
                            {
                                /// Don't copy odd ball parameters
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes, in one call, every element the view-scoped collector returns that ElementFilter
        /// accepts, except idToSkip; element types are not collected and so are never deleted here.
        /// </summary>
        private static void RemoveElementsOfTypeBesides(
            Autodesk.Revit.DB.View view,
            Autodesk.Revit.DB.ElementId idToSkip,
            HashSet<int> categoryIdsToSkip)
        {
            view.Document.Delete(AllNonTypeElementsInView(view)
                .Where(e => ElementFilter(e, categoryIdsToSkip))
                .Select(e => e.Id)
                .Where(id => !id.Equals(idToSkip))
                .ToList());
        }

        /// <summary>
        /// True only for view-specific elements whose category exists and is not in the set;
        /// uncategorized elements are rejected.
        /// </summary>
        private static bool ElementFilter(Autodesk.Revit.DB.Element e, HashSet<int> categoryIdsToSkip )
        {
            return e.ViewSpecific && e.Category != null && !categoryIdsToSkip.Contains(e.Category.Id.ConvertedValueAsInt());
        }

        /// <summary>
        /// Deletes every Viewport instance the view-scoped collector returns; the only caller runs
        /// it inside the source transaction that is rolled back.
        /// </summary>
        private static void DeleteAllUnmanagedViewspecificElements(View toView)
        {
            toView.Document.Delete(
                AllNonTypeElementsInView(toView)
                    .OfClass(typeof(Viewport))
                    .WhereElementIsNotElementType()
                    .ToElementIds());
        }

        /// <summary>
        /// Places the copy of toViewSpc's view on fromViewSpc's copied view at the origin, then
        /// switches to the first valid viewport type whose name matches the source type name
        /// exactly (case-sensitive); if none matches, the default type stays. Rotation and box
        /// centre are set after the type change, and parameters are copied last.
        /// </summary>
        private static Viewport CreateViewportInDrawing(
            Autodesk.Revit.DB.Document fromDoc,
            Autodesk.Revit.DB.Document toDoc,
            ViewAndDependents fromViewSpc,
            Autodesk.Revit.DB.Viewport fromVwPrt,
            ViewAndDependents toViewSpc,
            Autodesk.Revit.DB.XYZ offsetVw,
            HashSet<int> categoryIdsToSkip)
        {
            var classificationName = fromDoc.GetElement(fromVwPrt.GetTypeId()).Name;
            var toVwPrt = Viewport.Create(
                toDoc,
                fromViewSpc.NewView.Id,
                toViewSpc.NewView.Id,
                 XYZ.Zero);
            foreach (var viewportId in toVwPrt.GetValidTypes())
            {
                if (toDoc.GetElement(viewportId) is Autodesk.Revit.DB.ElementType viewportType &&
                    string.Equals(viewportType.Name, classificationName))
                {
                    toVwPrt.ChangeTypeId(viewportId);
                    break;
                }
            }
            toVwPrt.Rotation = fromVwPrt.Rotation;
            toVwPrt.SetBoxCenter(offsetVw);
            CopyParameterValues(fromVwPrt, toVwPrt, categoryIdsToSkip);
            return toVwPrt;
        }

        /// <summary>
        /// Copies the always-copied elements and every gathered view into the target document.
        /// The viewports removed from the source views are restored by rolling back the source transaction.
        /// </summary>
        /// <param name="sourceDocument">Document that contains everything initially.</param>
        private static void CopyAllViewSpecificElements(
            Autodesk.Revit.DB.Document sourceDocument,
            Autodesk.Revit.DB.Document targetDocument,
            System.Collections.Generic.List<ViewAndDependents> gatheredSourceElements,
            System.Collections.Generic.HashSet<Autodesk.Revit.DB.ElementId> elementsToAlwaysCopyIds)
        {
            var options = CreateCopyPasteOptions();
            // RollBack runs only after the target SubTransaction has committed, so the target
            // copies stay while every source edit is undone.
            using (var tg = new Autodesk.Revit.DB.Transaction(sourceDocument))
            {
                tg.Start("Transient Creator");
                using (var tx = new Autodesk.Revit.DB.SubTransaction(targetDocument))
                {
                    tx.Start();
                    // Viewport types are copied first, so CreateViewportInDrawing can later find
                    // them by name among the valid types.
                    if (elementsToAlwaysCopyIds.Count > 0)
                    {
                        ElementTransformUtils.CopyElements(sourceDocument,
                            elementsToAlwaysCopyIds, targetDocument,
                            Transform.Identity, options);
                    }
                    foreach (var classification in gatheredSourceElements)
                    {
                        // Removing the view's viewports first means the copy, for example the new
                        // sheet, arrives without them; FixViewportLabels recreates them
                        // afterwards.
                        DeleteAllUnmanagedViewspecificElements(classification.SourceView);
                        var copiedElementIds = ElementTransformUtils.CopyElements(sourceDocument,
                            new List<ElementId>(){ classification.SourceView.Id }, targetDocument,
                            Transform.Identity, options);
                        classification.NewView = null;
                        // CopyElements can return more than the view, so the first copied element
                        // that is a View becomes NewView; NewView stays null when none is.
                        foreach (var copiedElementId in copiedElementIds)
                        {
                            if (targetDocument.GetElement(copiedElementId) is Autodesk.Revit.DB.View copiedView)
                            {
                                classification.NewView = copiedView;
                                break;
                            }
                        }
                    }
                    tx.Commit();

                }
                tg.RollBack();
            }
        }

        /// <summary>
        /// Every copy in this class uses options built here; the handler decides what happens when
        /// copied types share names with types already in the target.
        /// </summary>
        private static Autodesk.Revit.DB.CopyPasteOptions CreateCopyPasteOptions()
        {
            var options = new Autodesk.Revit.DB.CopyPasteOptions();
            options.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());
            return options;
        }

        /// <summary>
        /// Leverage Revit APIs for gathering all managed, "view specific" dependents and their parents.
        /// Order classified elements into a list.
        /// </summary>
        /// <param name="sourceSheet">Source sheet</param>
        /// <param name="elementsToAlwaysCopy">This will be gathered up as part of gatherting the whole tree.</param>
        /// <param name="filterCategoryIds">Ids of viewports to skip.</param>
        private static System.Collections.Generic.List<ViewAndDependents> GatherAllElements(
            Autodesk.Revit.DB.ViewSheet sourceSheet, System.Collections.Generic.HashSet<Autodesk.Revit.DB.ElementId> elementsToAlwaysCopy,
            System.Collections.Generic.List<int> filterCategoryIds)
        {
            // Views are visited depth-first from a stack, and each pop adds one entry, so the
            // sheet is added first; the final Reverse puts it last, with views found later ahead
            // of it.
            var sourceViewAndDependentsList = new System.Collections.Generic.List<ViewAndDependents>();
            var sourceDocument = sourceSheet.Document;

            // Holds only view ids and keeps each view from being pushed twice; dependentIds below
            // does the same for other elements within one view.
            var visitedElements = new HashSet<Autodesk.Revit.DB.ElementId>();
            var viewsToVisit = new Stack<Autodesk.Revit.DB.View>();
            var viewportCategoryIds = ViewportCategoryIds();
            visitedElements.Add(sourceSheet.Id);
            viewsToVisit.Push(sourceSheet);

            sourceViewAndDependentsList = new List<ViewAndDependents>();
            while (viewsToVisit.Count > 0)
            {
                var current = viewsToVisit.Pop();
                var currentViewports = new List<Viewport>();
                var dependentIds = new HashSet<Autodesk.Revit.DB.ElementId>();
                // Within a view the walk is breadth-first: referenced elements and types are
                // appended to this queue, so elements outside the view's own collector can also be
                // examined.
                var gatherableElementsInThisView = new Queue<Autodesk.Revit.DB.Element>(AllNonTypeElementsInView(current));
                while (gatherableElementsInThisView.Count > 0)
                {   /// In this view, recursively gather up ViewSpecific elements
                    var element = gatherableElementsInThisView.Dequeue();
                    if (element is Autodesk.Revit.DB.Viewport vp)
                    {
                        // The list is compared against the viewport's own element id; a null list
                        // keeps every viewport.
                        if (filterCategoryIds == null || !filterCategoryIds.Contains(element.Id.IntegerValue))
                        {   /// First - the viewport itself
                            var vr = vp.GetTypeId();
                            // The type id is recorded for every kept viewport, even one showing a
                            // view that is neither drafting nor legend; only drafting and legend
                            // viewports are recorded for re-creation.
                            elementsToAlwaysCopy.Add(vr);
                            if (sourceDocument.GetElement(vp.ViewId) is Autodesk.Revit.DB.View tv &&
                                (tv is Autodesk.Revit.DB.ViewDrafting || tv.ViewType == Autodesk.Revit.DB.ViewType.Legend))
                            {
                                if (visitedElements.Add(vp.ViewId))
                                {
                                    viewsToVisit.Push(tv);
                                }
                                var typeElm = sourceDocument.GetElement(vr);
                                if (typeElm != null)
                                {
                                    // The viewport type is queued as a candidate; it becomes a
                                    // dependent only if ElementFilter accepts it.
                                    gatherableElementsInThisView.Enqueue(typeElm);
                                }
                                currentViewports.Add(vp);
                            }
                        }
                    }
                    else
                    if (element is Autodesk.Revit.DB.View dependentView)
                    {
                        // Views found in the collector are walked as entries of their own, not
                        // recorded as dependents.
                        if (visitedElements.Add(dependentView.Id))
                            viewsToVisit.Push(dependentView);
                    }
                    else
                    {
                        // What other dependents are there?
                        // Nested Elements, ElementType, &, revisons, images

                        if (ElementFilter(element, viewportCategoryIds))
                        {
                            // A false result from Add skips elements already seen, which ends
                            // cycles through parameters that point back to them.
                            if (dependentIds.Add(element.Id))
                            {
                                // Each ElementId parameter that resolves to an element, such as a
                                // group or a type, queues that element for the same test.
                                foreach (Autodesk.Revit.DB.Parameter para in element.Parameters)
                                {
                                    // Visiting ElementIDs will dive into groups, and Element Types
                                    if (para.StorageType == StorageType.ElementId && para.HasValue)
                                    {
                                        var elementForParameterValue = sourceDocument.GetElement(para.AsElementId());
                                        if (elementForParameterValue != null)
                                        {
                                            gatherableElementsInThisView.Enqueue(elementForParameterValue);
                                        }
                                    }
                                }
                                var vr = sourceDocument.GetElement(element.GetTypeId());
                                if (vr != null)
                                {
                                    gatherableElementsInThisView.Enqueue(vr);
                                }
                            }
                        }
                    }
                }
                // Entries hold only the source side; CopyAllViewSpecificElements fills NewView
                // later.
                sourceViewAndDependentsList.Add(new ViewAndDependents()
                {
                    SourceView = current,
                    Viewports = currentViewports,
                    SourceDependentIds = dependentIds
                });
            }
            sourceViewAndDependentsList.Reverse();
            return sourceViewAndDependentsList;
        }

        private static void AdaptToOutline(Autodesk.Revit.DB.Outline srcOut, Autodesk.Revit.DB.Outline dstOut)
        {
            dstOut.MaximumPoint = srcOut.MaximumPoint;
            dstOut.MinimumPoint = srcOut.MinimumPoint;

            try // sometimes this fails - in automation it usually will in no transaction scenario
            {
                var scale = srcOut.GetDiagonalLength() / dstOut.GetDiagonalLength();
                if (dstOut.IsScaleValid(scale))
                {
                    dstOut.Scale(scale);
                }
            } catch { }
        }
        /// <summary>
        /// A collector scoped to the view with element types removed; callers either enumerate it
        /// or add further filters.
        /// </summary>
        private static Autodesk.Revit.DB.FilteredElementCollector AllNonTypeElementsInView(
            Autodesk.Revit.DB.View view)
        {
            var collector = new Autodesk.Revit.DB.FilteredElementCollector(view.Document, view.Id);
            return collector.WhereElementIsNotElementType();
        }
    }
}
