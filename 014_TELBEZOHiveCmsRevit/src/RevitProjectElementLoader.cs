/*
 * Copies one element from a source project file into the active Revit document, or lists the views
 * placed on a sheet in such a file. Both public methods open the source document, remember whether
 * it was already open, and close it without saving in a finally block only when they opened it
 * themselves. LoadElement either copies the element through PlaceElement inside transactions or,
 * when a copy already exists and no reload is asked for, asks the UI to switch to that view. For
 * sheets it saves the source viewport types first and reapplies them to the placed sheet
 * afterwards. The constructor hands the active document to DocumentExtensions, whose static
 * members PlaceElement later reads and clears.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Exceptions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.FileReader;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.Revit
{
    internal class RevitProjectElementLoader
    {
        /// <summary>
        /// Target of every copy; its Document is also the one registered with DocumentExtensions.
        /// </summary>
        private readonly UIDocument Revit2021;
        private readonly RevitFileReadingFunctions _revitFileReadingFunctions;

        public RevitProjectElementLoader(UIDocument revit2021Document)
        {
            // Built with Constants.VERSION and shared by reading the active document's data and by
            // opening source files.
            _revitFileReadingFunctions = new RevitFileReadingFunctions(Constants.VERSION);

            if (revit2021Document == null)
                throw new ArgumentNullException(nameof(revit2021Document));

            // Registers the active document with DocumentExtensions before any load call can copy
            // elements into it.
            DocumentExtensions.SetDocument(revit2021Document.Document);
            Revit2021 = revit2021Document;

            var uiApp = Revit2021.Application;
        }

        internal RevitLoadProjectElementResult LoadElement(LoadRevitProjectElementRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            //Get Active Doc data for potentially relinking placed views, etc.
            ActiveRevitDocumentData activeDocData = Revit2021.Application.GetActiveRevitDocumentData(_revitFileReadingFunctions);

            // Describes the active document; OpenViewIds is filled only on the branch that places
            // a new copy.
            RevitLoadProjectElementResult result = new RevitLoadProjectElementResult(activeDocData.Type,
                                                                                    activeDocData.FilePath, activeDocData.IsSaved, activeDocData.Version,
                                                                                    activeDocData.WorkSharingMode, activeDocData.CentralModelFilePath);

            // Ids of views open before loading; the placed id is appended later even if it is not
            // a view.
            List<ElementId> openViewIDs = Revit2021.GetOpenUIViews().Select(uiv => uiv.ViewId).ToList();

            string activeViewOriginalName = Revit2021.ActiveView.GetName();

            try
            {
                if (activeViewOriginalName == Constants.MSG_ERROR_RetrievingName) { throw new Exception(Constants.MSG_ERROR_RetrievingName_Exc); }
            }
            catch { /*Do nothing */}

            // This id belongs to the source file, not to the active document.
            ElementId elementIDFromProjectFile = new ElementId(request.ElementId);

            Autodesk.Revit.ApplicationServices.Application app = Revit2021.Application.Application;
            // Read before opening, so a file the user already had open stays open after the
            // finally block.
            bool closeDocumentAfterModelCompare = !app.IsDocumentOpened(request.SourceProjectFilePath);
            Document newDoc = app.OpenDocumentAndRespectWorksharingMode(request.SourceProjectFilePath, _revitFileReadingFunctions);

            try
            {
                // Looks for an existing copy in the active document; a null result is treated as
                // not yet placed and forces placement below.
                ElementId elementIdToPlace = newDoc.FindCopy(elementIDFromProjectFile, Revit2021.Document);
                Element modelElem = newDoc.GetElement(elementIDFromProjectFile);
                List<ViewportFix> viewportDetails = new List<ViewportFix>();
                // Viewport types are saved from the source before copying so they can be reapplied
                // to the placed sheet.
                if (modelElem is ViewSheet viewSheet)
                    viewportDetails = ViewSheetFix.SaveInProjectViewportTypes(newDoc, modelElem);

                // ReloadElement forces a fresh copy even when one exists; otherwise the existing
                // copy is reused.
                if (request.ReloadElement || elementIdToPlace == null)
                {
                    //Place the element
                    elementIdToPlace = PlaceElement(request.ElementName, newDoc,
                    elementIDFromProjectFile, request.DeleteElementAfterPlacement, request.ElementIdsToExclude);
                    // Example: with views 5 and 9 open and the copy placed as 42, OpenViewIds
                    // becomes [5, 9, 42].
                    openViewIDs.Add(elementIdToPlace);

                    result.OpenViewIds = openViewIDs.Select(vi => vi.IntegerValue).ToList();
                }
                else
                {
                    //Element already placed, signal change View?
                    View viewElem = Revit2021.Document.GetElement(elementIdToPlace) as View;
                    // Templates are skipped, so only ordinary views trigger a view change.
                    if (viewElem != null && !viewElem.IsTemplate)
                        Revit2021.RequestViewChange(viewElem);
                }

                // Runs for both new and reused copies; it does nothing unless the id resolves to
                // an ElementType.
                if (request.PromptInstancePlacement == true) PromptInstancePlacementForFamilySymbol(elementIdToPlace);

                if (viewportDetails.Count > 0)
                {
                    // The saved types are applied to elementIdToPlace, which may be a reused copy
                    // rather than a new one.
                    Revit2021.RefreshActiveView();
                    ViewSheetFix.RestoreInProjectViewportTypes_WithinATransactionGroup(viewportDetails, Revit2021.Document, elementIdToPlace);
                }
            }
            finally
            {
                if (closeDocumentAfterModelCompare == true)
                    newDoc.Close(false);
            }

            return result;
        }

        /// <summary>
        /// Returns one entry per viewport on the sheet, pairing the viewport id with its view's
        /// name, with ids from the source file; any element that is not a sheet gives an empty
        /// list.
        /// </summary>
        internal List<RevitElementData> LoadViewElements(LoadRevitProjectElementRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            List<RevitElementData> revitViewportViews = new List<RevitElementData>();

            ElementId elementIDFromProjectFile = new ElementId(request.ElementId);

            Autodesk.Revit.ApplicationServices.Application app = Revit2021.Application.Application;
            bool closeDocumentAfterModelCompare = !app.IsDocumentOpened(request.SourceProjectFilePath);
            Document newDoc = app.OpenDocumentAndRespectWorksharingMode(request.SourceProjectFilePath, _revitFileReadingFunctions);
            try
            {
                if (newDoc.GetElement(elementIDFromProjectFile) is ViewSheet viewSheet)
                {
                    foreach (ElementId viewPortId in viewSheet.GetAllViewports())
                    {
                        Viewport viewPort = newDoc.GetElement(viewPortId) as Viewport;
                        if (viewPort != null)
                        {
                            ElementId viewId = viewPort.ViewId;
                            View view = newDoc.GetElement(viewId) as View;
                            if (view != null)
                            {
                                // The stored id is the viewport's, not the view's.
                                RevitElementData revitElementData = new RevitElementData(viewPort.Id.IntegerValue, view.Name);
                                revitViewportViews.Add(revitElementData);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (closeDocumentAfterModelCompare == true)
                    newDoc.Close(false);
            }
            return revitViewportViews;
        }

        /// <summary>
        /// Copies the element into the active document and returns the id of the copy; a blank
        /// name, a null document or a null id throws before any transaction starts.
        /// </summary>
        private ElementId PlaceElement(string elementName, Document sourceDocument, ElementId elementId,
                                       bool deleteElementAfterPlacement, List<int> elementIdsToExclude = null)
        {
            if (string.IsNullOrWhiteSpace(elementName))
                throw new ArgumentNullException(nameof(elementName));

            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument));

            if (elementId == null)
                throw new ArgumentNullException(nameof(elementId));

            CopyPasteOptions copyPasteOptions = DocumentUtils.CreateCopyPasteOptions();
            ElementId placedElementId;

            // The copy and the optional delete share one transaction, so they commit or roll back
            // together.
            using (Transaction transaction = new Transaction(Revit2021.Document))
            {
                try
                {
                    transaction.Start(elementName + " placement");
                    placedElementId = DocumentExtensions.CopyElementFromExternalDocument(sourceDocument, elementId, Revit2021.Document,
                                                                       copyPasteOptions, elementIdsToExclude);
                    // When asked, the copy is removed again in the same transaction; its id is
                    // still returned.
                    if (deleteElementAfterPlacement)
                        Revit2021.Document.Delete(placedElementId);

                    FailureHandlingOptions failureOptions = transaction.GetFailureHandlingOptions();
                    // The preprocessor is set just before Commit, where the transaction's failures
                    // are handled.
                    failureOptions.SetFailuresPreprocessor(new CopyElementFailuresPreprocessor());
                    transaction.SetFailureHandlingOptions(failureOptions);
                    transaction.Commit();
                }
                catch
                {
                    if (transaction.HasStarted())
                        transaction.RollBack();
                    // Rethrows after rollback so the caller's finally still closes the source
                    // document.
                    throw;
                }
            }

            // A copy can leave a temporary element whose id DocumentExtensions stores statically;
            // it is deleted in a separate transaction.
            if (DocumentExtensions.FamilyTypeParameterFilterElementIdRule != null)
            {
                using (Transaction transaction = new Transaction(Revit2021.Document))
                {
                    try
                    {
                        transaction.Start("Delete temporary element");
                        Revit2021.Document.Delete(DocumentExtensions.FamilyTypeParameterFilterElementIdRule);
                        FailureHandlingOptions failureOptions = transaction.GetFailureHandlingOptions();
                        failureOptions.SetFailuresPreprocessor(new CopyElementFailuresPreprocessor());
                        transaction.SetFailureHandlingOptions(failureOptions);
                        transaction.Commit();
                        // Cleared only after a successful commit, so a failed delete leaves the id
                        // set for the next placement.
                        DocumentExtensions.FamilyTypeParameterFilterElementIdRule = null;
                    }
                    catch
                    {
                        if (transaction.HasStarted())
                            transaction.RollBack();
                        throw;
                    }
                }
            }

            return placedElementId;
        }

        /// <summary>
        /// Asks the UI to start placing instances of the loaded type; a null id or an element that
        /// is not an ElementType returns without doing anything.
        /// </summary>
        private void PromptInstancePlacementForFamilySymbol(ElementId elementIdToPlace)
        {
            if (elementIdToPlace == null)
                return;

            ElementType elemType = Revit2021.Document.GetElement(elementIdToPlace) as ElementType;
            if (elemType != null)
            { //Prompts placement of instances of Family Symbols (like Groups!)
                try
                {
                    Revit2021.PostRequestForElementTypePlacement(elemType);
                }
                catch
                {
                    // Any failure to post the request becomes an info message with manual steps;
                    // the original exception is not passed on.
                    throw new HiveCmsInfoException("Loading complete. To place new instances of " + elemType.Name +
                                                    " press Esc to clear active object selection and then press the PLACE COMPONENT button in the Revit ribbon.");
                }
            }
        }
    }
}
