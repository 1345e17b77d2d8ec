/*
 * Part of the App class that attaches Revit application, document, print and view event handlers,
 * and keeps per-document session bookkeeping that those handlers read and update. Save and save-as
 * handlers pass their document to DispatchDocumentEvent with an empty view name, a zero id and a
 * numeric code for the kind of event. The view handlers skip family documents and non-central
 * files, then pass the view name and id under their own codes. The print handler turns the sheet
 * lists built up during printing into pipe-joined strings with counts for LogPrintJob. The helpers
 * at the end keep dictionaries keyed by document guid or file name, covering collected element
 * changes, sync counters, the latest STC values and session records.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Events;
using TELBEZO.HIVE.PAL.Revit.Extensions;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{

    /*
     *  App
     *  This class, is executed when revit application is opened and used to connect
     *  with revit events and can be used to open new tabs, buttons etc.
     * 
     *  This App.cs starts with the execution of OnStartup function, and there, is connected to
     *  all events of revit we need to track from revit, that will be recorded in DB. (Events are started/stopped here)
     *  We are starting and stopping in-application session recording functionality for each possible event here.
     */

    public partial class App : IExternalApplication, INotifyPropertyChanged
    {
        /// <summary>
        /// Subscribes the handlers to the application events
        /// </summary>
        /// <param name="application"></param>
        private void SubscribeEvents(UIControlledApplication application)
        {
            // Every handler attached here has a matching removal in UnsubscribeEvents, so a
            // handler added to this method also needs a line there.
            application.ApplicationClosing += Application_ApplicationClosing;
            
            application.ControlledApplication.ApplicationInitialized += TELBEZOAppd_ApplicationInitialized;
            
            // Change doc event
            application.ControlledApplication.DocumentChanged += m_Application_DocumentChanged;

            // Doc events
            application.ControlledApplication.DocumentOpening += m_Application_DocumentOpening;
            application.ControlledApplication.DocumentOpened += m_Application_DocumentOpened;
            application.ControlledApplication.DocumentClosing += m_Application_DocumentClosing;
            application.ControlledApplication.DocumentSavingAs += OnDocumentSavingAs;
            application.ControlledApplication.DocumentSavedAs += OnDocumentSavedAs;
            application.ControlledApplication.DocumentSaving += OnDocumentSaving;
            application.ControlledApplication.DocumentSaved += OnDocumentSaved;
            application.ControlledApplication.DocumentSynchronizingWithCentral += m_Application_DocumentSynchronizingWithCentral;
            application.ControlledApplication.DocumentSynchronizedWithCentral += m_Application_DocumentSynchronizedWithCentral;

            // Doc Printing Events
            application.ControlledApplication.DocumentPrinting += m_Application_DocumentPrinting;
            application.ControlledApplication.DocumentPrinted += OnDocumentPrinted;

            // View related events, such as active view change
            application.ViewActivated += OnViewActivated;
            application.ViewActivating += OnViewActivating;
        }

        /// <summary>
        /// Unsubscribes the handlers from the application events
        /// </summary>
        /// <param name="application"></param>
        private void UnsubscribeEvents(UIControlledApplication application)
        {
            // Each removal must name the same method that SubscribeEvents attached, otherwise that
            // handler stays attached. The order of removals here differs from the order of
            // subscription, and each one stands on its own.
            application.ApplicationClosing -= Application_ApplicationClosing;

            application.ControlledApplication.ApplicationInitialized -= TELBEZOAppd_ApplicationInitialized;

            // Change doc event
            application.ControlledApplication.DocumentChanged -= m_Application_DocumentChanged;

            // Doc events
            application.ControlledApplication.DocumentOpening -= m_Application_DocumentOpening;
            application.ControlledApplication.DocumentOpened -= m_Application_DocumentOpened;
            application.ControlledApplication.DocumentClosing -= m_Application_DocumentClosing;
            application.ControlledApplication.DocumentSavingAs -= OnDocumentSavingAs;
            application.ControlledApplication.DocumentSavedAs -= OnDocumentSavedAs;
            application.ControlledApplication.DocumentSaving -= OnDocumentSaving;
            application.ControlledApplication.DocumentSynchronizingWithCentral -= m_Application_DocumentSynchronizingWithCentral;
            application.ControlledApplication.DocumentSynchronizedWithCentral -= m_Application_DocumentSynchronizedWithCentral;
            application.ControlledApplication.DocumentSaved -= OnDocumentSaved;

            // View related events, such as active view change
            application.ViewActivated -= OnViewActivated;
            application.ViewActivating -= OnViewActivating;

            // Doc Printing Events
            application.ControlledApplication.DocumentPrinting -= m_Application_DocumentPrinting;
            application.ControlledApplication.DocumentPrinted -= OnDocumentPrinted;

        }

        /// <summary>
        /// 
        /// This function, tracks the event when file is saved as another file
        /// 
        /// </summary>                   
        #region Doc Save As
        private void OnDocumentSavedAs(object sender, DocumentSavedAsEventArgs args)
        {
            // A save-as completion involves no view, so the view name is empty and the id is 0L.
            // Code 0 marks this event.
            DispatchDocumentEvent(args.Document, "", 0, 0L);
        }
        #endregion Doc Save As
        

        /// <summary>
        /// 
        /// This function, tracks the event when file is about to be saved as another file
        /// 
        /// </summary>
        #region Doc Saving As
        private void OnDocumentSavingAs(object sender, DocumentSavingAsEventArgs args)
        {
            // Code 1 marks the moment before a save-as, while code 0 marks its completion.
            DispatchDocumentEvent(args.Document, "", 1, 0L);
        }
        #endregion Doc Saving As

        /// <summary>
        /// 
        /// Commit Doc Session upload is happening here
        /// 
        /// </summary>
        #region Doc Save  

        // Handling event while saving the document
        private void OnDocumentSaving(object sender, DocumentSavingEventArgs args)
        {
            // Code 2 is sent before an ordinary save. OnDocumentSaved sends code 3 once the save
            // is done.
            DispatchDocumentEvent(args.Document, "", 2, 0L);
        }
        #endregion Doc Save        
        #region Doc Saved

        private void OnDocumentSaved(object sender, DocumentSavedEventArgs args)
        {
            // Unlike the other handlers in this file, this one is named OnDocumentSaved, and it
            // sits after the save-as handlers in both subscription lists.
            DispatchDocumentEvent(args.Document, "", 3, 0L);
        }        
        #endregion Doc Saved


        /// <summary>
        /// 
        /// Records the views and sheets that failed to print
        /// 
        /// </summary>

        #region Doc Printing
        private void OnDocumentPrinted(object sender, DocumentPrintedEventArgs args)
        {
            // Family documents are never recorded by the print handler.
            if (args.Document.IsFamilyDocument)
            {
                return;
            }

            string file;
            bool isCentral;
            // The returned file name is reused below as the key for GetDocSessionGuid. Only files
            // for which isCentral comes back true are logged.
            file = dataService.GetCentralFileName(args.Document, out isCentral);
            if (isCentral)
            {
                
                // Any exception in this block, including one from LogPrintJob, is swallowed by the
                // empty catch at the end, and the print job is then not logged.
                try
                {
                    var document = args.Document;
                    // Each view or sheet that failed to print is added to failedPrintViewNames by
                    // sheet number if it has one, and by name otherwise.
                    foreach (var elemId in args.GetFailedViewElementIds())
                    {
                        var elem = document.GetElement(elemId);
                        try
                        {
                            // For a view that is not a sheet, the cast yields null and reading
                            // SheetNumber throws, which sends control to the catch below, where
                            // the element is read as a View and its name is used instead.
                            var viewSheetElem = elem as ViewSheet;
                            // A sheet with a blank or whitespace number is recorded by its name,
                            // so failed entries can mix sheet numbers and view names.
                            if (String.IsNullOrWhiteSpace(viewSheetElem.SheetNumber))
                            {
                                failedPrintViewNames.Add(viewSheetElem.Name);
                            }
                            else
                            {
                                failedPrintViewNames.Add(viewSheetElem.SheetNumber);
                            }
                        }
                        catch
                        {
                            var viewElem = elem as View;
                            failedPrintViewNames.Add(viewElem.Name);
                        }
                    }

                    // Each entry of lastPrintedSheetNumberList that is not among the failed names
                    // counts as printed. For example, {A101, A102} with A102 failed gives
                    // printedViewNames {A101}. When nothing failed, every entry is copied.
                    foreach (string record in lastPrintedSheetNumberList)
                    {
                        if (failedPrintViewNames.Count == 0)
                        {
                            printedViewNames.Add(record);
                        }
                        else
                        {
                            if (!failedPrintViewNames.Contains(record))
                            {
                                printedViewNames.Add(record);
                            }
                        }
                    }

                    // Gives Guid.Empty if the file name has no entry in DocIds.
                    Guid docSessionGuid = GetDocSessionGuid(file);

                    // For printed {A101, A102} this gives "A101|A102". The failed list on the next
                    // line is joined the same way.
                    string stringOfViews = String.Join("|", printedViewNames);

                    string stringOfSheets = String.Join("|", failedPrintViewNames);

                    // An empty list is replaced by a fixed placeholder.
                    if (printedViewNames.Count == 0)
                    {
                        stringOfViews = "HIVE|UNKNOWN-VIEW";
                    }

                    if (failedPrintViewNames.Count == 0)
                    {
                        stringOfSheets = "HIVE|UNKNOWN-VIEW";
                    }

                    // A trailing pipe is added to both strings, so "A101|A102" becomes
                    // "A101|A102|", and the split below gives three parts for two names.
                    stringOfViews += "|";
                    stringOfSheets += "|";

                    // String.Split keeps the empty part after the trailing pipe, and that part is
                    // the reason real lists are counted as entries plus one.
                    int NumLinesTxt = stringOfViews.Split(new char[] { '|' }).Length;
                    int NumLinesCsv = stringOfSheets.Split(new char[] { '|' }).Length;

                    // The placeholder gets a count of zero rather than its split length of three.
                    // One name "A" becomes "A|" and splits into 2 parts, so real lists are counted
                    // as entries plus one.
                    if (stringOfViews == "HIVE|UNKNOWN-VIEW|")
                    {
                        NumLinesTxt = 0;
                    }
                    if (stringOfSheets == "HIVE|UNKNOWN-VIEW|")
                    {
                        NumLinesCsv = 0;
                    }

                    // The end time is taken here with DateTime.Now, after the print has finished.
                    // sheetPrintCount, printingSheetListStart and isDocWorkshared are fields read
                    // as they stand. The three print lists are only ever added to in this handler,
                    // and ClearPrintedElementLists empties them.
                    LogPrintJob(document, file, docSessionGuid, sheetPrintCount,
                                                         stringOfViews, stringOfSheets, NumLinesTxt, NumLinesCsv,
                                                         printingSheetListStart, DateTime.Now, isDocWorkshared);
                }
                catch { }
            }
        }
        #endregion Doc Printing


        #region View events
        /// <summary>
        /// Ignored while isDocCurrentlyOpening or isDocCurrentlyClosing is set, so view switches
        /// caused by opening or closing a document are not recorded.
        /// </summary>
        private void OnViewActivated(object sender, ViewActivatedEventArgs args)
        {
            if (!isDocCurrentlyOpening && !isDocCurrentlyClosing)
            {
                if (args.CurrentActiveView.Document.IsFamilyDocument)
                {
                    return;
                }

                bool isCentral;
                dataService.GetCentralFileName(args.CurrentActiveView.Document, out isCentral);
                if (isCentral)
                {
                    // The path of the document that owns the newly active view is kept in
                    // viewActivatedDocPath. OnViewActivating stores its own path in a separate
                    // field.
                    viewActivatedDocPath = args.CurrentActiveView.Document.PathName;
                    string aViewName = args.CurrentActiveView.Name;                     // Get View name
                    // ConvertedValue is the extension from the Extensions namespace that turns an
                    // ElementId into an int.
                    int anId = args.CurrentActiveView.Id.ConvertedValue();              // and id
                    int viewNameLen = aViewName.Length;                                         // Max size in backend is 255, exception occurs if more than 255
                    // A 300-character name gives Substring(45, 255), which keeps its last 255
                    // characters. A name of exactly 255 characters also takes this branch and
                    // comes out unchanged.
                    if (viewNameLen >= 255)
                    {
                        aViewName = aViewName.Substring(viewNameLen - 255, 255);      // Get rightmost chars
                    }

                    // The third argument distinguishes the event. Each handler passes its own
                    // constant (0, 1, 2, 3, 6 or 7), so a new handler needs a value not already
                    // used.
                    DispatchDocumentEvent(args.Document, aViewName, 7, anId);
                }
            }
        }



        /// <summary>
        /// Checks the same opening and closing flags as OnViewActivated, and also returns early
        /// when args.CurrentActiveView is null.
        /// </summary>
        private void OnViewActivating(object sender, ViewActivatingEventArgs args)
        {
            if (!isDocCurrentlyOpening && !isDocCurrentlyClosing)
            {
                if (args.CurrentActiveView == null || args.CurrentActiveView.Document.IsFamilyDocument)
                {
                    return;
                }

                bool isCentral;
                dataService.GetCentralFileName(args.CurrentActiveView.Document, out isCentral);
                if (isCentral)
                {
                    viewActivatingDocPath = args.CurrentActiveView.Document.PathName;
                    // The null and family checks use args.CurrentActiveView, but the id and name
                    // are read from the active view of Common.TheUIApplication's active document.
                    int anId = Common.TheUIApplication.ActiveUIDocument.ActiveView.Id.ConvertedValue();              // Get unique id
                    string aViewName = Common.TheUIApplication.ActiveUIDocument.ActiveView.Name;                     // Get View name
                    int viewNameLen = aViewName.Length;                                         // Max size in backend is 255, exception occurs if more than 255
                    if (viewNameLen >= 255)
                    {
                        // The same right-hand truncation to 255 characters as in OnViewActivated.
                        aViewName = aViewName.Substring(viewNameLen - 255, 255);      // Get rightmost chars
                    }


                    // Code 6 marks a view about to change, while code 7 marks the activated view.
                    DispatchDocumentEvent(args.Document, aViewName, 6, anId);
                }
            }
        }
        #endregion View events

        #region Session counters

        /// <summary>
        /// Empties the three lists that OnDocumentPrinted reads from and appends to.
        /// </summary>
        private void ClearPrintedElementLists()
        {
            lastPrintedSheetNumberList.Clear();
            failedPrintViewNames.Clear();
            printedViewNames.Clear();
        }

        /// <summary>
        /// If no added elements were ever collected for docGuid, the lookup fails and the catch
        /// turns that into a count of 0. The deleted and modified counters below work the same way.
        /// </summary>
        private int GetAddedElementCount(Guid docGuid)
        {
            try
            {
                return addedElements[docGuid].Count;
            }
            catch
            {
                return 0;
            }
        }

        private int GetDeletedElementCount(Guid docGuid)
        {
            try
            {
                return deletedElements[docGuid].Count;
            }
            catch
            {
                return 0;
            }
        }

        private int GetModifiedElementCount(Guid docGuid)
        {
            try
            {
                return modifiedElements[docGuid].Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Does nothing unless a session record exists for docGuid. The STC time and duration are
        /// replaced only when the new duration is at least the stored one, so the record keeps the
        /// longest one seen.
        /// </summary>
        private void UpdateSessionStc(Guid docGuid, DateTime stcTime, double stcDuration)
        {
            if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docGuid))
            {
                if (stcDuration >= DocSessionRecords[docGuid].STCDuration)
                {
                    DocSessionRecords[docGuid].STCDateTime = Common.GetPalDateTimeOffset(stcTime);
                    DocSessionRecords[docGuid].STCDuration = stcDuration;
                }
                // SessionHours is updated on every call, even when the duration was not larger.
                // Milliseconds are divided by 3,600,000, so a LogDate of 09:00 with an stcTime of
                // 10:30 gives 5,400,000 ms, which is 1.5 hours.
                double sessionHours = ((DateTimeOffset)stcTime - DocSessionRecords[docGuid].LogDate).TotalMilliseconds / 3600000d;
                DocSessionRecords[docGuid].SessionHours = sessionHours;
            }
        }

        /// <summary>
        /// Unlike UpdateSessionStc, this always overwrites the stored pair with the latest time and
        /// duration, both kept as strings from ToString.
        /// </summary>
        private void UpdateLastStc(Guid docGuid, DateTime stcTime, double stcDuration)
        {
            if (LastSTCs.ContainsKey(docGuid))
            {
                LastSTCs[docGuid] = new MyPair { Key = stcTime.ToString(), Value = stcDuration.ToString() };
                return;
            }
            LastSTCs.Add(docGuid, new MyPair { Key = stcTime.ToString(), Value = stcDuration.ToString() });
        }

        /// <summary>
        /// Copies the current sizes of the three collected element lists into the session record. A
        /// guid with no record is skipped, and one with no list gets 0.
        /// </summary>
        private void UpdateElementCounts(Guid docGuid)
        {
            if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docGuid))
            {
                DocSessionRecords[docGuid].ElemAddedCt = GetAddedElementCount(docGuid);
                DocSessionRecords[docGuid].ElemDeletedCt = GetDeletedElementCount(docGuid);
                DocSessionRecords[docGuid].ElemModifiedCt = GetModifiedElementCount(docGuid);
            }
        }

        /// <summary>
        /// Measures from DateTime.Now, so start should be a local time as well. If anything throws,
        /// the catch gives 0 seconds.
        /// </summary>
        private double GetSecondsSince(DateTime start)
        {
            try
            {
                TimeSpan elapsed = DateTime.Now - start;
                return elapsed.TotalSeconds;
            }
            catch
            {
                return 0d;
            }
        }

        /// <summary>
        /// Gives Guid.Empty when DocIds is null, when the name is absent, or when the lookup
        /// throws, so callers never get an exception from here.
        /// </summary>
        internal Guid GetDocSessionGuid(string docName)
        {
            Guid docGuid = Guid.Empty;
            try
            {
                if (DocIds == null)
                {
                    return Guid.Empty;
                }
                if (DocIds.Count > 0 && DocIds.ContainsKey(docName))
                {
                    docGuid = DocIds[docName];
                }
            }
            catch
            {
            }
            return docGuid;
        }

        /// <summary>
        /// The name is removed from DocIds and from Common.SharedDocIds in two separate checks, so
        /// a name present in only one of them is still removed from it.
        /// </summary>
        private void RemoveDocId(string docName)
        {
            if (DocIds.Count > 0 && DocIds.ContainsKey(docName))
            {
                DocIds.Remove(docName);
            }
            if (Common.SharedDocIds.ContainsKey(docName))
            {
                Common.SharedDocIds.Remove(docName);
            }
        }

        /// <summary>
        /// An empty collection returns before any list is created, so a guid only gets an entry
        /// once at least one id has been collected for it.
        /// </summary>
        private void CollectAddedElements(Guid docGuid, ICollection<ElementId> elementIds)
        {
            if (elementIds.Count == 0)
            {
                return;
            }
            try
            {
                if (!addedElements.ContainsKey(docGuid))
                {
                    addedElements.Add(docGuid, new List<MyElementInfo>());
                }
                foreach (ElementId elementId in elementIds)
                {
                    // ActionType 0 marks added elements. The deleted and modified collectors below
                    // use 1 and 2. Each entry gets its own timestamp, taken as the loop reaches
                    // it.
                    addedElements[docGuid].Add(new MyElementInfo { ElementId = elementId.ConvertedValue(), LogDateTime = DateTime.Now, ActionType = 0 });
                }
            }
            catch
            {
            }
        }

        private void CollectDeletedElements(Guid docGuid, ICollection<ElementId> elementIds)
        {
            if (elementIds.Count == 0)
            {
                return;
            }
            try
            {
                if (!deletedElements.ContainsKey(docGuid))
                {
                    deletedElements.Add(docGuid, new List<MyElementInfo>());
                }
                foreach (ElementId elementId in elementIds)
                {
                    deletedElements[docGuid].Add(new MyElementInfo { ElementId = elementId.ConvertedValue(), LogDateTime = DateTime.Now, ActionType = 1 });
                }
            }
            catch
            {
            }
        }

        private void CollectModifiedElements(Guid docGuid, ICollection<ElementId> elementIds)
        {
            if (elementIds.Count == 0)
            {
                return;
            }
            try
            {
                if (!modifiedElements.ContainsKey(docGuid))
                {
                    modifiedElements.Add(docGuid, new List<MyElementInfo>());
                }
                foreach (ElementId elementId in elementIds)
                {
                    modifiedElements[docGuid].Add(new MyElementInfo { ElementId = elementId.ConvertedValue(), LogDateTime = DateTime.Now, ActionType = 2 });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first event for a guid starts its counter at 1, and each later event adds one and
        /// refreshes Time, so three calls leave EventId 3. The empty-dictionary branch does the
        /// same thing as the missing-key branch.
        /// </summary>
        private void IncrementEventCounter(Guid docGuid)
        {
            if (syncEventCounters.Count == 0)
            {
                syncEventCounters.Add(docGuid, new EventIdAndTime { EventId = 1, Time = DateTime.Now });
            }
            else if (!syncEventCounters.ContainsKey(docGuid))
            {
                syncEventCounters.Add(docGuid, new EventIdAndTime { EventId = 1, Time = DateTime.Now });
            }
            else
            {
                // The stored value is replaced by a new EventIdAndTime rather than changed in
                // place.
                int x = syncEventCounters[docGuid].EventId + 1;
                EventIdAndTime y = new EventIdAndTime { EventId = x, Time = DateTime.Now };
                syncEventCounters[docGuid] = y;
            }
        }

        #endregion Session counters
    }
}
