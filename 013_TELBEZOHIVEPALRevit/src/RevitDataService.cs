/*
 * Reads an open Revit document and the host machine, and turns what it finds into flat log and
 * display objects (MyItem, MyPair, MyVport and the Log*Obj types) for other parts of the program.
 * Most methods follow one pattern: build a FilteredElementCollector over the document, walk the
 * results, copy a few properties, then group or sort with LINQ. Exceptions are mostly swallowed,
 * so a failure gives an empty list, a partial list or a zero count. GetSummary and GetMachinLog
 * are the exceptions: they rethrow with a fixed message. GetSummary drives the private counting
 * helpers one after another, and the only shared state is the static countsByViewType dictionary
 * that GetViewTypes refills on each call. The path helpers rewrite mapped network drive letters to
 * UNC form through WMI, so central and local file paths can be compared as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using TELBEZO.PAL.Shared;
using TELBEZO.HIVE.PAL.Revit.Extensions;
using Path = System.IO.Path;
using Telbezo = TELBEZO.PAL.Shared.Telbezo;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// Has no instance fields, so every instance behaves the same; the one piece of state is the
    /// static dictionary below, which all instances share.
    /// </summary>
    public class RevitDataService : IRevitDataService
    {
        /// <summary>
        /// Per-view-type tally written only by AddCount and cleared at the start of each
        /// GetViewTypes call. GetViewTypes returns this same dictionary object rather than a copy,
        /// so any result a caller still holds is emptied and refilled by the next GetViewTypes
        /// call.
        /// </summary>
        static Dictionary<string, int> countsByViewType = new Dictionary<string, int>();

        #region Open Dialogs/Views

        /// <summary>
        /// Looks up the postable command for the Phases dialog and hands it to
        /// Common.CommandUtils.PostCommand. If Revit returns no id for the command, nothing is
        /// posted and the method returns quietly.
        /// </summary>
        public void OpenDialog_Phase()
        {
            RevitCommandId cmdId = RevitCommandId.LookupPostableCommandId(PostableCommand.Phases);
            if (cmdId != null)
            {
                Common.CommandUtils.PostCommand(cmdId);
            }
        }

        /// <summary>
        /// Same lookup-then-post pattern as OpenDialog_Phase, for the Design Options dialog; a null
        /// command id means nothing happens.
        /// </summary>
        public void OpenDialog_DesignOptions()
        {
            RevitCommandId cmdId = null;
            cmdId = RevitCommandId.LookupPostableCommandId(PostableCommand.DesignOptions);
            if (cmdId != null)
            {
                Common.CommandUtils.PostCommand(cmdId);
            }
        }

        /// <summary>
        /// Same pattern for the Worksets dialog; a null command id means nothing happens.
        /// </summary>
        public void OpenDialog_Worksets()
        {
            RevitCommandId cmdId = null;
            cmdId = RevitCommandId.LookupPostableCommandId(PostableCommand.Worksets);
            if (cmdId != null)
            {
                Common.CommandUtils.PostCommand(cmdId);
            }
        }

        /// <summary>
        /// Same pattern for the Materials dialog; a null command id means nothing happens.
        /// </summary>
        public void OpenDialog_Materials()
        {
            RevitCommandId cmdId = null;
            cmdId = RevitCommandId.LookupPostableCommandId(PostableCommand.Materials);
            if (cmdId != null)
            {
                Common.CommandUtils.PostCommand(cmdId);
            }
        }

        /// <summary>
        /// Finds the open UI view whose view element id equals the given id and closes it. If no
        /// open view matches, the method does nothing.
        /// </summary>
        public void CloseView(UIDocument uiDoc, long id)
        {
            // Convert.ToInt32 throws OverflowException for a long outside the Int32 range, and
            // nothing here catches it, so such an id fails before any view is checked.
            ElementId elemId = new ElementId(Convert.ToInt32(id));
            foreach (UIView uv in uiDoc.GetOpenUIViews())
            {
                if (uv.ViewId == elemId)
                {
                    uv.Close();
                    // Stops at the first match, so at most one view is closed per call.
                    break;
                }
            }
        }

        #endregion

        #region Areas, Rooms & Spaces

        /// <summary>
        /// Builds one MyItem per Room in the document. Descr1 holds the room number, Descr2 the
        /// name with the number removed, and Value the area. ElementName records the placement
        /// state, using the same three-way test that GetRoomCounts uses for its counts.
        /// </summary>
        public List<MyItem> GetRoomsToMyItems(Document doc)
        {
            List<MyItem> items = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                anElmList.WherePasses(new RoomFilter());
                // A document with no rooms returns the empty list right away.
                if (anElmList.Count() == 0)
                {
                    return items;
                }
                // These holders are declared once for the whole loop and reused for each room.
                var elementName = string.Empty;
                var levelName = string.Empty;
                var workset = string.Empty;
                var tempDesc = string.Empty;
                var tempNum = string.Empty;
                double tempArea;
                foreach (Room rm in anElmList)
                {
                    try
                    {
                        #region Determine if the element is placed
                        // A positive area counts as placed ("Room"). Zero area with no Location is
                        // "Unplaced Room". Zero area that still has a Location gets
                        // "Room-NotPlaced"; GetRoomCounts counts that same case as NotEnclosed.
                        if (rm.Area > 0)
                        {
                            elementName = "Room";
                        }
                        else if (rm.Location == null)
                        {
                            elementName = "Unplaced Room";
                        }
                        else
                        {
                            elementName = "Room-NotPlaced";
                        }
                        #endregion
                    }
                    catch { }
                    try
                    {
                        levelName = rm.Level.Name;
                    }
                    catch { }

                    // Reads the name of the room's workset from the document's workset table; if
                    // that lookup throws, the catch swallows the error.
                    try { workset = doc.GetWorksetTable().GetWorkset(rm.WorksetId).Name; } catch { }

                    MyItem t = new MyItem();
                    // A fresh Guid is made on each call, so the same room gets a different ID
                    // every time this list is rebuilt.
                    t.ID = Guid.NewGuid();
                    tempDesc = string.Empty;
                    tempNum = string.Empty;

                    tempNum = rm.Number;
                    tempDesc = rm.Name;
                    // Clean room name.
                    if (tempNum.Length > 0)
                    {
                        // Cuts tempNum.Length characters off the end of the name and trims the
                        // rest. For example, the name "Office 101" with number "101" becomes
                        // "Office". If the name is shorter than the number, Substring throws; the
                        // outer catch then ends the loop and returns the rooms gathered so far.
                        tempDesc = tempDesc.Substring(0, tempDesc.Length - tempNum.Length).Trim();
                    }

                    t.Descr1 = tempNum;
                    t.Descr2 = tempDesc;

                    t.ElementName = elementName;
                    t.LevelName = levelName;
                    t.Workset = workset;
                    tempArea = rm.Area;
                    // Room.Area is in Revit internal units (square feet), not converted to project
                    // units.
                    t.Value = tempArea;
                    t.ElementId = rm.Id.ConvertedValue();
                    t.ElementName = elementName;
                    items.Add(t);
                }
            }
            catch
            { }
            return items;
        }

        /// <summary>
        /// Same as GetRoomsToMyItems but for MEP Space elements: one MyItem per space, with number,
        /// cleaned name, level, workset, area and a placement label.
        /// </summary>
        public List<MyItem> GetSpacesToMyItems(Document doc)
        {
            List<MyItem> items = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                anElmList.WherePasses(new SpaceFilter());
                if (anElmList.Count() == 0)
                {
                    // A document with no spaces returns the empty list right away.
                    return items;
                }
                var elementName = string.Empty;
                var levelName = string.Empty;
                var workset = string.Empty;
                var tempDesc = string.Empty;
                var tempNum = string.Empty;
                double tempArea;
                foreach (Space sp in anElmList)
                {
                    try
                    {
                        #region Determine if the element is placed
                        // Positive area gives "Space", zero area with no Location gives "Unplaced
                        // Space", and zero area with a Location gives "Space-NotPlaced". This
                        // matches the buckets in GetSpaceCount.
                        if (sp.Area > 0)
                        {
                            elementName = "Space";
                        }
                        else if (sp.Location == null)
                        {
                            elementName = "Unplaced Space";
                        }
                        else
                        {
                            elementName = "Space-NotPlaced";
                        }
                        #endregion
                    }
                    catch { }
                    try
                    {
                        levelName = sp.Level.Name;
                    }
                    catch { }

                    try { workset = doc.GetWorksetTable().GetWorkset(sp.WorksetId).Name; } catch { }

                    MyItem t = new MyItem();
                    t.ID = Guid.NewGuid();
                    tempDesc = string.Empty;
                    tempNum = string.Empty;

                    tempNum = sp.Number;
                    tempDesc = sp.Name;
                    // Clean room name.
                    if (tempNum.Length > 0)
                    {
                        // Removes the trailing number from the name in the same way as for rooms;
                        // a name shorter than its number makes Substring throw into the outer
                        // catch, which returns the spaces gathered so far.
                        tempDesc = tempDesc.Substring(0, tempDesc.Length - tempNum.Length).Trim();
                    }

                    t.Descr1 = tempNum;
                    t.Descr2 = tempDesc;

                    t.ElementName = elementName;
                    t.LevelName = levelName;
                    t.Workset = workset;
                    tempArea = sp.Area;
                    // Area is in Revit internal units (square feet).
                    t.Value = tempArea;
                    t.ElementId = sp.Id.ConvertedValue();
                    t.ElementName = elementName;
                    items.Add(t);
                }
            }
            catch
            { }
            return items;
        }
        #endregion

        #region File Names/Journal

        /// <summary>
        /// Returns the name of the element the id points to, normally a level. For the invalid id
        /// (value -1, used for elements with no level) it returns MyImports.m_Unknown without a
        /// lookup.
        /// </summary>
        public string GetLevel(Document doc, ElementId id)
        {
            if (id.ConvertedValue() == -1)
            {
                return MyImports.m_Unknown;
            }
            try
            {
                // If GetElement returns null, reading Name throws, and the catch turns that into
                // m_Unknown as well.
                return doc.GetElement(id).Name;
            }
            catch
            {
                return MyImports.m_Unknown;
            }
        }

        /// <summary>
        /// Returns the central model path in UNC form and reports through isWorkshared whether that
        /// path could be read.
        /// </summary>
        public string GetCentralFileName(Document doc, out bool isWorkshared)
        {
            isWorkshared = false;
            string centralFileName = string.Empty;
            string shortCentralFileName = string.Empty;
            try
            {
                // Reading and converting the central model path is the step that decides
                // worksharing. If it throws, isWorkshared stays false and the document's own
                // PathName is drive-mapped instead.
                centralFileName = ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath());
                isWorkshared = true;
                // Converts the path to UNC form so it can be compared with InCentralFile.
                shortCentralFileName = DriveMap(centralFileName);
            }
            catch
            {
                shortCentralFileName = DriveMap(doc.PathName);
            }
            return shortCentralFileName;
        }

        /// <summary>
        /// Looks up a view string in the current session's journal for the file's short name, then
        /// removes the first and last character. For example, the text "X" wrapped in quote marks
        /// becomes X. A result shorter than two characters makes Substring throw, and nothing here
        /// catches it.
        /// </summary>
        public string GetC4rPath(Document doc,string path)
        {
            string view = JournalReader.FindPreviousFileView(GetJournalFile(doc), GetShortFileName(path));
            view = view.Substring(1, view.Length - 2);
            return view;
        }

        /// <summary>
        /// Overload without the out flag. It falls back differently: if drive mapping fails it
        /// keeps the unmapped central path, and if the central path can't be read it returns
        /// PathName without any drive mapping.
        /// </summary>
        public string GetCentralFileName(Document doc)
        {
            string centralFileName = string.Empty;
            string shortCentralFileName = string.Empty;
            try
            {
                centralFileName = ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath());
                try
                {
                    shortCentralFileName = DriveMap(centralFileName);
                }
                catch
                {
                    shortCentralFileName = centralFileName;
                }
            }
            catch
            {
                shortCentralFileName = doc.PathName;
            }
            return shortCentralFileName;
        }

        /// <summary>
        /// Decides whether the local path is the central file itself: the drive-mapped local path
        /// is compared with central, ignoring case.
        /// </summary>
        public bool InCentralFile(string central, string local)
        {
            var retVal = false;
            // Any path containing Telbezo.ConstDefaultFileName is treated as not central, whatever
            // the comparison would give.
            if (local.Contains(Telbezo.ConstDefaultFileName))
            {
                retVal = false;
            }
            else
            {
                try
                {
                    // Mapping the local path makes "P:\proj\A.rvt", on a drive P: mapped to
                    // \\srv\share, become "\\srv\share\proj\A.rvt". That form then matches a
                    // central path stored in UNC form.
                    var driveMapped = DriveMap(local);
                    // Uses ToLower on both sides, so the match is case-insensitive, the same way
                    // Windows paths are.
                    if (central.ToLower() == driveMapped.ToLower())
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                catch
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public string GetLocalFileName(Document doc)
        {
            return doc.PathName;
        }

        /// <summary>
        /// Returns the central model's file name without folder or extension, or "" if the central
        /// path can't be read, for example when the document is not workshared.
        /// </summary>
        public string GetShortFileName(Document doc)
        {
            try
            {
                return Path.GetFileNameWithoutExtension(ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath()));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the last path segment with its extension kept, unlike the Document overload.
        /// Null, empty or blank input gives "".
        /// </summary>
        public string GetShortFileName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return "";

            try
            {
                // Paths that don't start with \\ go through Path.GetFileName.
                if (!path.StartsWith(@"\\"))
                {
                    return Path.GetFileName(path);
                }
                // For UNC paths the name is cut after the last backslash, so "\\srv\share\A.rvt"
                // gives "A.rvt". A UNC path ending in a backslash gives "".
                var i = path.LastIndexOf(@"\");
                return path.Substring(i + 1);
            }
            catch
            {
                // Any exception from the Path call, such as invalid path characters on older
                // frameworks, becomes "".
                return "";
            }
        }

        /// <summary>
        /// Returns the path of the journal file the running Revit session is writing; GetC4rPath
        /// reads from it.
        /// </summary>
        public string GetJournalFile(Document doc)
        {
            return doc.Application.RecordingJournalFilename;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Number of UI views currently open for the document. Returns 1 if the call throws, not 0.
        /// </summary>
        public int GetOpenViewCount(UIDocument uiDoc)
        {
            try
            {
                return uiDoc.GetOpenUIViews().Count;
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// Makes one log row per application Revit has loaded and removes rows with the same name.
        /// The row for this program is matched by its trimmed name and gets the program version and
        /// TelbezoSettings.ProgVersion added to its name.
        /// </summary>
        public List<LogAddInObj> GetAddIns(UIControlledApplication app, string ourAppName, string ourAppVersion, DateTime logDate)
        {
            List<LogAddInObj> retVal = new List<LogAddInObj>();
            List<LogAddInObj> addIns = new List<LogAddInObj>();

            foreach (var item in app.LoadedApplications)
            {
                // Create an object to hold add in data.
                LogAddInObj addinLog = new LogAddInObj();

                // Identify our application.
                addinLog.Name = item.ToString(); //loads the name of each add-in
                // Only the comparison uses the trimmed text; the stored Name keeps any spaces that
                // ToString returned.
                if (item.ToString().Trim() == ourAppName)
                {
                    addinLog.Name = addinLog.Name + " - " + ourAppVersion + " (" + TelbezoSettings.ProgVersion + ")";
                }
                // Every row gets the same logDate passed in by the caller, converted through
                // ToStridesVSDate.
                addinLog.LogDate = logDate.ToStridesVSDate();
                retVal.Add(addinLog);
                // Keeps the first row for each Name; for example, two add-ins that both report "X"
                // produce one row. This is recomputed on each pass, and only the last result is
                // returned. With no loaded applications, the empty list is returned.
                addIns = retVal.GroupBy(p => p.Name).Select(g => g.First()).ToList();
            }
            return addIns;
        }
        #endregion

        #region Viewports

        /// <summary>
        /// Makes one MyVport per viewport, joining the viewport's detail number and title with its
        /// sheet's and view's ids, numbers, names and type.
        /// </summary>
        public List<MyVport> GetVports(Document doc)
        {
            // A null document is the one error this method lets through; all others are caught
            // below.
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            List<MyVport> items = new List<MyVport>();
            string detailNumber = string.Empty;
            string detailTitle = string.Empty;

            // Any failure inside the loop ends the whole loop, not just that viewport, and the
            // items gathered so far are returned. Such failures include a missing parameter or a
            // sheet or view that can't be found.
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Viewports);
                foreach (Autodesk.Revit.DB.Element anElem in anElmList.ToElements())
                {
                    MyVport vport = new MyVport();
                    Autodesk.Revit.DB.Viewport vp = anElem as Autodesk.Revit.DB.Viewport;
                    Parameter detail = vp.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEWPORT_DETAIL_NUMBER);
                    Parameter detailTitleParameter = vp.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEWPORT_ATTACHED_DETAIL_GROUP);
                    // AsString can return null, so DetailNumber and DetailTitle may be null on the
                    // result.
                    detailNumber = detail.AsString();
                    detailTitle = detailTitleParameter.AsString();

                    vport.ViewId = vp.ViewId.ConvertedValue();
                    vport.DetailNumber = detailNumber;
                    vport.DetailTitle = detailTitle;

                    ElementId sheetId = vp.SheetId;
                    // The host sheet is fetched from the viewport's SheetId; a lookup that doesn't
                    // return a ViewSheet makes the next line throw into the catch.
                    ViewSheet viewSheet = doc.GetElement(sheetId) as ViewSheet;

                    vport.SheetId = viewSheet.Id.ConvertedValue();
                    vport.SheetNumber = viewSheet.SheetNumber;
                    vport.SheetName = viewSheet.Name;

                    // The placed view is fetched separately to read its name and ViewType; the
                    // type is stored as the enum's text, for example "FloorPlan".
                    View view = doc.GetElement(vp.ViewId) as View;

                    vport.ViewName = view.Name;
                    vport.ViewType = view.ViewType.ToString();
                    vport.VportId = vp.Id.ConvertedValue();

                    items.Add(vport);
                }
            }
            catch
            {
            }
            return items;
        }
        #endregion

        #region Warnings
        /// <summary>
        /// Flattens every warning in the document into rows with one row per element the warning
        /// involves. All rows of one warning share a WarningId. warningIdct counts warnings,
        /// including any that involve no elements and so add no rows. Rows with the same hash are
        /// dropped.
        /// </summary>
        public List<LogWarningObj> GetWarnings(Document doc, Guid docId, string centralFileName, out int warningIdct)
        {
            List<LogWarningObj> warnings = new List<LogWarningObj>();
            // Set before the try, so the out value is defined even if GetWarnings or the workset
            // table throws.
            warningIdct = 0;
            try
            {
                warningIdct = 0;
                long icurrentLastLevelId = 0;
                // Level and workset names are cached by id for the whole call, because many
                // warnings touch elements on the same few levels and worksets.
                Dictionary<long, string> levelNamesById = new Dictionary<long, string>();
                string levelName = string.Empty;
                int icurrentWsId = 0;
                string workset = string.Empty;
                Dictionary<int, string> workSetName = new Dictionary<int, string>();

                var errorList = doc.GetWarnings();
                WorksetTable workSetTable = doc.GetWorksetTable();
                // One timestamp is taken for the whole run, so every row gets the same LogDate.
                var locDTOffset = DateTime.Now.ToStridesVSDate();

                foreach (FailureMessage warningMessage in errorList)
                {
                    var severity = warningMessage.GetSeverity().ToString() ?? MyImports.m_Unknown;
                    // Severity text longer than 25 characters is cut to 24; text of exactly 25
                    // characters is kept.
                    if (severity.Length > 25)
                    {
                        severity = severity.Substring(0, 24);
                    }
                    var description = warningMessage.GetDescriptionText() ?? MyImports.m_Unknown;
                    // Descriptions longer than 255 characters are cut to 254.
                    if (description.Length > 255)
                    {
                        description = description.Substring(0, 254);
                    }
                    var elementsIds = warningMessage.GetFailingElements();

                    // GetAdditionalElements aren't marked as failures, so add them to the errorsIds list as well.
                    var additionalElementIds = warningMessage.GetAdditionalElements();
                    // Rows are made for both the failing elements and the additional elements of a
                    // warning, so an element listed only as additional still gets a row.
                    foreach (ElementId addElemId in additionalElementIds)
                    {
                        elementsIds.Add(addElemId);
                    }
                    // One Guid per warning, shared by all its element rows, so they can be grouped
                    // back into one warning later.
                    Guid warningId = Guid.NewGuid();
                    // Counts warnings, not rows; a warning with three elements adds 1 here and up
                    // to 3 rows.
                    warningIdct = warningIdct + 1;
                    foreach (ElementId id in elementsIds)
                    {
                        // The try covers one element, so an element whose lookup fails drops only
                        // its own row; for example, GetElement returning null makes IsValidObject
                        // throw.
                        try
                        {
                            var log = new LogWarningObj();
                            var elt = doc.GetElement(id);
                            log.DocSessionId = docId;
                            log.LogDate = locDTOffset;
                            log.Severity = severity;
                            log.Description = description;
                            log.WarningId = warningId;

                            if (elt.IsValidObject)
                            {
                                log.ElementId = id.ConvertedValueAsInt();
                                // Elements with no category are named by Name alone; the others
                                // get "Category : Name", for example "Walls : Generic 200".
                                if (elt.Category == null)
                                {
                                    log.ElementName = elt.Name;
                                }
                                else
                                {
                                    log.ElementName = elt.Category.Name + " : " + elt.Name;
                                }

                                try
                                {
                                    workset = string.Empty;
                                    var tempId = doc.GetWorksetId(id);
                                    icurrentWsId = tempId.IntegerValue;
                                    // Reuses a cached workset name when one exists for this
                                    // workset id; an empty cached name falls through to a fresh
                                    // lookup.
                                    if (workSetName.Count > 0 && workSetName.ContainsKey(icurrentWsId))
                                    {
                                        workset = workSetName[icurrentWsId];
                                    }
                                    if (string.IsNullOrWhiteSpace(workset))
                                    {
                                        // The invalid workset id is logged as m_Unknown and not
                                        // cached.
                                        if (tempId != WorksetId.InvalidWorksetId)
                                        {
                                            var ws = workSetTable.GetWorkset(tempId);
                                            // Names longer than 254 characters are cut to 254
                                            // without trimming; shorter names are trimmed.
                                            if (ws.Name.Length > 254)
                                            {
                                                workset = ws.Name.Substring(0, 254);
                                            }
                                            else
                                            {
                                                workset = ws.Name.Trim();
                                            }
                                            workSetName.Add(icurrentWsId, workset);
                                        }
                                        else
                                        {
                                            workset = MyImports.m_Unknown;
                                        }
                                    }
                                    log.Workset = workset;
                                }
                                catch
                                {
                                    log.Workset = MyImports.m_Unknown;
                                }

                                // Level ids are cached as long values from ConvertedValue;
                                // elements with no level give the invalid id, and GetLevel turns
                                // that into m_Unknown.
                                icurrentLastLevelId = elt.LevelId.ConvertedValue();
                                levelName = string.Empty;

                                try
                                {
                                    if (levelNamesById.Count > 0 && levelNamesById.ContainsKey(icurrentLastLevelId))
                                    {
                                        levelName = levelNamesById[icurrentLastLevelId];
                                    }
                                    if (string.IsNullOrWhiteSpace(levelName))
                                    {
                                        levelName = GetLevel(doc, elt.LevelId);
                                        // Caches the looked-up name, including m_Unknown, so later
                                        // rows on the same level skip GetLevel.
                                        levelNamesById.Add(icurrentLastLevelId, levelName);
                                    }
                                }
                                catch
                                {
                                    levelName = MyImports.m_Unknown;
                                }

                                log.LevelName = levelName;
                            }
                            else
                            {
                                // An element that is no longer valid still gets a row, with 0 and
                                // m_Unknown in place of its details.
                                log.ElementId = 0;
                                log.ElementName = MyImports.m_Unknown;
                                log.LevelName = MyImports.m_Unknown;
                                log.Workset = MyImports.m_Unknown;
                            }

                            // The hash comes from HashUtils.ComputeWarningHash over the filled
                            // row.
                            log.HashValue = HashUtils.ComputeWarningHash(log);

                            // Rows with an existing hash are dropped. Any is a linear scan, so
                            // this check grows with the square of the row count on models with
                            // many warnings.
                            if (!warnings.Any(w => w.HashValue == log.HashValue))
                            {
                                warnings.Add(log);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return warnings;
        }
        #endregion
        #region Summary, Viewtype
        /// <summary>
        /// Fills one LogSummaryObj with document-wide counts from the helper methods and returns
        /// one LogViewTypeObj per view type, plus two extra rows. A failure while gathering counts
        /// becomes an Exception with m_Message601, and a failure while building the rows becomes
        /// one with m_Message602. In both cases the original exception is not passed on.
        /// </summary>
        public List<LogViewTypeObj> GetSummary(Document doc, string centralFileName, Guid docGuid, int eventId, DateTime actionDate, bool isWorkshared,
            out LogSummaryObj summary)
        {
            summary = new LogSummaryObj();
            // Ends up holding the static countsByViewType dictionary returned by GetViewTypes, not
            // a private copy.
            Dictionary<string, int> summaryViewType = null;
            var locDTActionOffset = actionDate.ToStridesVSDate();
            var viewTypes = new List<LogViewTypeObj>();
            try
            {
                summary.DocSessionId = docGuid;
                summary.EventId = eventId;
                summary.DesOptCt = GetDesignOptionElement(doc);
                summary.GroupCt = GetGroups(doc);
                summary.InPlaceCt = GetInPlaceFamilies(doc);
                summary.PhaseCt = GetPhaseCount(doc);

                // Rooms and spaces use the same RoomCounts shape: Placed (positive area),
                // NotPlaced (no location) and NotEnclosed (located but zero area).
                RoomCounts roomCount = GetRoomCounts(doc);
                summary.UnenclosedRoomCt = roomCount.NotEnclosed;
                summary.UnPlacedRoomCt = roomCount.NotPlaced;
                summary.PlacedRoomCt = roomCount.Placed;

                RoomCounts spaceCounts = GetSpaceCount(doc);
                summary.UnenclosedSpaceCt = spaceCounts.NotEnclosed;
                summary.UnPlacedSpaceCt = spaceCounts.NotPlaced;
                summary.PlacedSpaceCt = spaceCounts.Placed;

                summary.MaterialCt = GetMaterials(doc);

                GetFamilyCounts(doc, out int icurrentFamilyCt, out int icurrentInstanceCt, out int icurrentUnplacedCt);
                summary.InstanceCt = icurrentInstanceCt;
                summary.FamilyCt = icurrentFamilyCt;
                summary.UnplacedFamilyCt = icurrentUnplacedCt;

                summaryViewType = new Dictionary<string, int>();
                // Fills ViewCt with the number of non-type view elements and ViewFilterCt with the
                // number of distinct filter ids applied across all views.
                summaryViewType = GetViewTypes(doc, out int iViewCt, out int iViewFilterCt);
                summary.ViewCt = iViewCt;
                summary.ViewFilterCt = iViewFilterCt;

                // WorksetCt comes from GetStandardWorksets, which counts worksets of kind
                // UserWorkset.
                summary.WorksetCt = GetStandardWorksets(doc);
                summary.LevelCt = GetLevelCount(doc);

                summary.LogDate = locDTActionOffset;
                // Side effect: writes the view count as text into the shared App.Instance for use
                // elsewhere.
                App.Instance.TotalViewCt = iViewCt.ToString();

                var warnings = doc.GetWarnings();
                summary.WarningCt = warnings.Count;
                var warningTypes = new List<string>();
                int distinctCt = 0;
                foreach (FailureMessage item in warnings)
                {
                    warningTypes.Add(item.GetDescriptionText());
                }
                if (warningTypes.Count > 0)
                {
                    // Warning types are counted by distinct description text. For example, five
                    // warnings with two different texts give WarningTypeCt 2, and no warnings give
                    // 0.
                    distinctCt = warningTypes.Distinct().Count();
                }
                summary.WarningTypeCt = distinctCt;
            }
            catch
            {
                throw new Exception(MyImports.m_Message601);
            }

            // The extra rows below are added only when at least one view type was counted. If the
            // block above threw, this line is never reached, because that catch rethrows.
            if (summaryViewType.Count > 0)
            {
                try
                {
                    foreach (KeyValuePair<string, int> item in summaryViewType)
                    {
                        viewTypes.Add(new LogViewTypeObj
                        {
                            DocSessionId = docGuid,
                            ViewTypeName = item.Key.ToString(),
                            ViewCt = item.Value,
                            LogDate = locDTActionOffset,
                        });
                    }
                    // This row is named by MyImports.m_DuplicateLegends, and its count comes from
                    // GetScheduleCount.
                    viewTypes.Add(new LogViewTypeObj
                    {
                        DocSessionId = docGuid,
                        ViewTypeName = MyImports.m_DuplicateLegends,
                        ViewCt = GetScheduleCount(doc),
                        LogDate = locDTActionOffset,
                    });
                    // Sheet total from GetSheetCount, added as its own row next to the per-type
                    // rows.
                    viewTypes.Add(new LogViewTypeObj
                    {
                        DocSessionId = docGuid,
                        ViewTypeName = MyImports.m_Sheets,
                        ViewCt = GetSheetCount(doc),
                        LogDate = locDTActionOffset,
                    });
                }
                catch
                {
                    throw new Exception(MyImports.m_Message602);
                }
            }
            return viewTypes;
        }

        /// <summary>
        /// Gathers hardware, network and OS details through MachineInfo into one LogMachineObj for
        /// the session. Null string results become m_Unknown, and any exception becomes an
        /// Exception carrying m_Message610.
        /// </summary>
        public LogMachineObj GetMachinLog(Guid docGuid, string centralFileName, bool isWorkshared)
        {
            LogMachineObj log = new LogMachineObj();
            try
            {
                var macAddress = MachineInfo.GetMACAddress() ?? MyImports.m_Unknown;
                var ipAddress = MachineInfo.GetIPAddress() ?? MyImports.m_Unknown;

                log.DocSessionId = docGuid;
                log.Mac = macAddress;
                log.Ipaddress = ipAddress;
                log.ProcessorId = MachineInfo.GetProcessorId() ?? MyImports.m_Unknown;
                log.MachineName = Common.GetMachineName();
                log.Bios = MachineInfo.GetBios() ?? MyImports.m_Unknown;
                log.Cpu = MachineInfo.GetCpu() ?? MyImports.m_Unknown;
                log.Hdd = MachineInfo.GetHdd() ?? MyImports.m_Unknown;
                log.OperatingSystem = MachineInfo.GetOperatingSystem() ?? MyImports.m_Unknown;
                log.Motherboard = MachineInfo.GetMotherboard() ?? MyImports.m_Unknown;
                // Ram and Slots have no m_Unknown fallback; they take whatever MachineInfo
                // returns.
                log.Ram = MachineInfo.GetRam();
                log.Slots = MachineInfo.GetSlots();
                log.Video = MachineInfo.GetVideo() ?? MyImports.m_Unknown;
                log.LogDate = DateTime.Now.ToStridesVSDate();
            }
            catch
            {
                throw new Exception(MyImports.m_Message610);
            }
            return log;
        }

        /// <summary>
        /// Reports the active workset's name and, for each of the four handled workset kinds, how
        /// many worksets are open and how many are editable. It has no try, so a document without
        /// usable worksets makes the first lookups throw to the caller.
        /// </summary>
        public WorksetInfo GetWorksetStatus(Document doc)
        {
            var worksetInfo = new WorksetInfo();

            WorksetTable worksetTable = doc.GetWorksetTable();
            WorksetId activeWorksetId = worksetTable.GetActiveWorksetId();
            Workset workset = worksetTable.GetWorkset(activeWorksetId);
            worksetInfo.ActiveWorksetName = workset.Name;

            foreach (Workset ws in new FilteredWorksetCollector(doc))
            {
                if (!ws.IsValidObject)
                {
                    continue;
                }
                // A workset that is both open and editable adds to both counters of its kind;
                // kinds without a case here add nothing.
                switch (ws.Kind)
                {
                    case WorksetKind.FamilyWorkset:
                        if (ws.IsOpen)
                        {
                            worksetInfo.FamilyWorksetOpenCt++;
                        }
                        if (ws.IsEditable)
                        {
                            worksetInfo.FamilyWorksetEditCt++;
                        }
                        break;

                    case WorksetKind.ViewWorkset:
                        if (ws.IsOpen)
                        {
                            worksetInfo.ViewWorksetOpenCt++;
                        }
                        if (ws.IsEditable)
                        {
                            worksetInfo.ViewWorksetEditCt++;
                        }
                        break;

                    case WorksetKind.StandardWorkset:
                        if (ws.IsOpen)
                        {
                            worksetInfo.StandardWorksetOpenCt++;
                        }
                        if (ws.IsEditable)
                        {
                            worksetInfo.StandardWorksetEditCt++;
                        }
                        break;

                    case WorksetKind.UserWorkset:
                        if (ws.IsOpen)
                        {
                            worksetInfo.UserWorksetOpenCt++;
                        }
                        if (ws.IsEditable)
                        {
                            worksetInfo.UserWorksetEditCt++;
                        }
                        break;
                }
            }
            return worksetInfo;
        }

        #endregion

        #region Links

        /// <summary>
        /// Lists the external file references recorded in the saved file at pathName. It reads the
        /// file on disk, not the in-memory document, so it shows the references as last saved.
        /// </summary>
        public List<LogLinkObj> GetLinks(Document doc, string centralFileName, Guid DocSessionId, string pathName)
        {
            List<LogLinkObj> logs = new List<LogLinkObj>();

            // The path conversion is outside the try, so a path that can't be converted throws to
            // the caller. Errors after this point give an empty or partial list.
            ModelPath filePath = ModelPathUtils.ConvertUserVisiblePathToModelPath(pathName);
            try
            {
                TransmissionData transData = TransmissionData.ReadTransmissionData(filePath);

                // A file with no transmission data gives a null here, and the empty list is
                // returned.
                if (null != transData)
                {
                    ICollection<ElementId> externalRefIds = transData.GetAllExternalFileReferenceIds();
                    if (externalRefIds.Count > 0)
                    {
                        var locDTOffset = DateTime.Now.ToStridesVSDate();
                        foreach (ElementId refId in externalRefIds)
                        {
                            ExternalFileReference extRef = transData.GetLastSavedReferenceData(refId);
                            string sPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(extRef.GetPath()).ToString() ?? "";
                            // Empty paths are skipped, and each path is logged once even if
                            // several references point to it.
                            if (sPath != "" && !logs.Any(l => l.LinkPath == sPath))
                            {
                                logs.Add(new LogLinkObj
                                {
                                    DocSessionId = DocSessionId,
                                    LinkPath = sPath,
                                    LinkShortFileName = GetShortFileName(sPath),
                                    LinkType = extRef.ExternalFileReferenceType.ToString() ?? MyImports.m_Unknown,
                                    LinkStatus = extRef.GetLinkedFileStatus().ToString() ?? MyImports.m_Unknown,
                                    UserName = Common.GetUserName(),
                                    LogDate = locDTOffset
                                });
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return logs;
        }
        #endregion
        #region Levels
        /// <summary>
        /// Returns every Level element in the document, or an empty list if collecting fails.
        /// </summary>
        public List<Autodesk.Revit.DB.Level> GetLevels(Document doc)
        {
            List<Autodesk.Revit.DB.Level> items = new List<Autodesk.Revit.DB.Level>();
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(doc);
                foreach (var ele in fec.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements())
                {
                    items.Add(ele as Autodesk.Revit.DB.Level);
                }
            }
            catch
            {
            }
            return items;
        }

        /// <summary>
        /// Turns each level into a MyItem whose Value is its elevation in internal units (feet),
        /// sorted from lowest to highest.
        /// </summary>
        public List<MyItem> GetLevelsAsMyItem(Document doc)
        {
            List<Autodesk.Revit.DB.Level> levels = GetLevels(doc);
            List<MyItem> items = new List<MyItem>();

            try
            {
                foreach (var level in levels)
                {
                    MyItem myItem = new MyItem
                    {
                        ElementId = level.Id.ConvertedValue(),
                        Workset = GetWorksetName(doc, level.Id),
                        ElementName = "Level",
                        LevelName = level.Name,
                        Value = level.Elevation,
                        Descr1 = string.Empty
                    };
                    items.Add(myItem);
                }
            }
            catch
            { }
            // Sorting is ascending by elevation, so a basement at -10 comes before a level at 0.
            items = items.OrderBy(m => m.Value).ToList();
            return items;
        }
        #endregion
        #region Worksets
        /// <summary>
        /// Returns the trimmed name of the workset that holds the element, cut to 254 characters
        /// when longer, or m_Unknown for the invalid workset id. Lookup errors are not caught here;
        /// callers wrap it.
        /// </summary>
        public string GetWorksetName(Document doc, ElementId elemId)
        {
            WorksetTable worksetTable = doc.GetWorksetTable();

            WorksetId worksetId = doc.GetWorksetId(elemId);
            var ItemWorkset = string.Empty;

            if (worksetId != WorksetId.InvalidWorksetId)
            {
                Workset workset = worksetTable.GetWorkset(worksetId);
                if (workset.Name.Length > 254)
                {
                    ItemWorkset = workset.Name.Substring(0, 254);
                }
                else
                {
                    ItemWorkset = workset.Name.Trim();
                }
            }
            else
            {
                ItemWorkset = MyImports.m_Unknown;
            }
            return ItemWorkset;
        }
        #endregion
        #region Sheets
        /// <summary>
        /// Counts ViewSheet elements; returns 0 if collecting throws.
        /// </summary>
        public int GetSheetCount(Document doc)
        {
            int ictRetVal = 0;
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(doc);
                ictRetVal = fec.OfClass(typeof(ViewSheet)).ToElements().Count;
            }
            catch
            {
                ictRetVal = 0;
            }
            return ictRetVal;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Rewrites a path on a mapped network drive into UNC form, and returns every other path
        /// unchanged. For example, "P:\proj\A.rvt", with P: mapped to \\srv\share, becomes
        /// "\\srv\share\proj\A.rvt".
        /// </summary>
        string DriveMap(string path)
        {
            try
            {
                // A path already in UNC form needs no mapping.
                if (path.StartsWith(@"\\"))
                {
                    return path;
                }

                // Local, removable and optical drives are left alone. A relative path has an empty
                // root, which makes DriveInfo throw, so the catch returns it unchanged.
                if (new DriveInfo(Path.GetPathRoot(path)).DriveType != DriveType.Network)
                {
                    return path;
                }
                // Keeps the drive letter and colon of the root, so "P:\" becomes "P:", the key
                // format Win32_LogicalDisk expects.
                var rootPath = Path.GetPathRoot(path).Substring(0, 2);

                string nameFromPath;
                using (var drive = new ManagementObject())
                {
                    var deviceId = $"Win32_LogicalDisk='{rootPath}'";
                    drive.Path = new ManagementPath(deviceId);
                    // ProviderName is the UNC share behind the mapped drive, read through WMI.
                    nameFromPath = (string)drive["ProviderName"];
                }
                // Replace changes every occurrence of the drive text in the path, not only the
                // leading one.
                return path.Replace(rootPath, nameFromPath);
            }
            catch
            {
                // Any WMI or IO failure returns the path as given, so callers always get a usable
                // string.
                return path;
            }
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// Counts non-type elements in the Phases category; returns 0 if collecting throws.
        /// </summary>
        private int GetPhaseCount(Document doc)
        {
            int ict = 0;
            try
            {
                ict = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Phases).WhereElementIsNotElementType().ToElements().Count;
            }
            catch { ict = 0; }
            return ict;
        }

        /// <summary>
        /// Counts model group types, not placed group instances, since it filters to element types;
        /// returns 0 if collecting throws.
        /// </summary>
        private int GetGroups(Document doc)
        {
            int ict = 0;
            try
            {
                ict = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_IOSModelGroups).WhereElementIsElementType().ToElements().Count;
            }
            catch { ict = 0; }
            return ict;
        }

        /// <summary>
        /// Counts schedule views, leaving out revision schedules that belong to title blocks. For
        /// example, 12 schedules of which 3 are title block revision schedules give 9. Returns 0 if
        /// anything throws.
        /// </summary>
        private int GetScheduleCount(Document doc)
        {
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(doc);
                IList<Element> schedules = fec.OfClass(typeof(ViewSchedule)).WhereElementIsNotElementType().ToElements();
                int totalCt = schedules.Count;
                int revisionCt = 0;
                foreach (Element elem in schedules)
                {
                    if ((elem as ViewSchedule).IsTitleblockRevisionSchedule)
                    {
                        revisionCt++;
                    }
                }
                return totalCt - revisionCt;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts Family elements whose IsInPlace is true; returns 0 if collecting throws.
        /// </summary>
        private int GetInPlaceFamilies(Document doc)
        {
            int icurrentInPlaceCt = 0;
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(doc);

                icurrentInPlaceCt = fec.OfClass(typeof(Family)).WhereElementIsNotElementType().ToElements().OfType<Family>().Where(x => x.IsInPlace).ToList().Cast<Element>().ToList().Count;
            }
            catch { icurrentInPlaceCt = 0; }
            return icurrentInPlaceCt;
        }

        /// <summary>
        /// Get the count of families, instances, and unplaced families.
        /// </summary>
        /// <param name="doc">Accessing Revit doc.</param>
        /// <param name="familyCt">Count of loadable families (RFAs) in the doc.</param>
        /// <param name="instanceCt">Count of instances of familiy symbols in the doc.</param>
        /// <param name="unplacedCt">Count of families (Loadable, in-place, Systems) that aren't in use, in the doc.</param>
        public void GetFamilyCounts(Document doc, out int familyCt, out int instanceCt, out int unplacedCt)
        {
            // Create a list of placed family ElementIds.
            List<ElementId> placedFamilyIds = new List<ElementId>();

            // Initialize out params.
            familyCt = 0;
            instanceCt = 0;
            unplacedCt = 0;

            try
            {
                // Two collectors are needed because OfClass narrows a collector in place, so one
                // collector can't be filtered to Family and later to FamilyInstance.
                FilteredElementCollector fecFam = new FilteredElementCollector(doc);
                FilteredElementCollector fecFi = new FilteredElementCollector(doc);

                // Build a list of all Family ElementIds.
                IList<ElementId> allFamilyIds = fecFam.OfClass(typeof(Family)).ToElementIds().ToList();

                // Family variable.
                familyCt = allFamilyIds.Count;

                // Instance variables.
                IList<Element> instances = fecFi.OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().ToElements();
                // Every non-type FamilyInstance is counted, whatever its category.
                instanceCt = instances.Count;

                // Build a list of placed Family ids.
                // Start with all family instances.
                foreach (Element elem in instances)
                {
                    try
                    {
                        FamilyInstance fi = elem as FamilyInstance;
                        // A family id may be added many times, once per instance. Except below
                        // returns distinct values, so repeats don't change the result.
                        placedFamilyIds.Add(fi.Symbol.Family.Id);
                    }
                    catch { }
                }

                // Create a list of unplaced family ids.
                List<ElementId> unplacedFamilyIds = allFamilyIds.Except(placedFamilyIds).ToList();

                // Set the unplaced count.
                unplacedCt = unplacedFamilyIds.Count;
            }
            catch
            {
                // Any failure resets all three outputs to zero, even ones already computed, so
                // callers never see a mix of real and missing counts.
                familyCt = 0;
                instanceCt = 0;
                unplacedCt = 0;
            }
        }
        #endregion
        #region DesignOptions
        /// <summary>
        /// Counts non-type elements in the design options category; returns 0 if collecting throws.
        /// </summary>
        private int GetDesignOptionElement(Document doc)
        {
            int ict = 0;
            try
            {
                ict = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Options).WhereElementIsNotElementType().ToElements().Count;
            }
            catch { ict = 0; }
            return ict;
        }
        #endregion

        #region RoomsOrSpaces


        /// <summary>
        /// Sorts every room into exactly one of three counts by the same area and location test
        /// that GetRoomsToMyItems uses for its labels. A room whose properties throw is skipped.
        /// </summary>
        private RoomCounts GetRoomCounts(Document doc)
        {
            RoomCounts retVal = new RoomCounts();
            var iPlaced = 0;
            var iNotPlaced = 0;
            var iNotEnclosed = 0;

            // Written before the try so that a collector failure still returns zeros.
            retVal.Placed = iPlaced;
            retVal.NotPlaced = iNotPlaced;
            retVal.NotEnclosed = iNotEnclosed;

            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                anElmList.WherePasses(new RoomFilter());
                foreach (Room anElem in anElmList)
                {
                    try
                    {
                        #region Determine if the element is placed
                        if (anElem.Area > 0)
                        {
                            iPlaced++;
                        }
                        else if (anElem.Location == null)
                        {
                            iNotPlaced++;
                        }
                        else
                        {
                            iNotEnclosed++;
                        }
                        #endregion
                    }
                    catch { }
                }
                // Counts are copied only after the loop finishes, so an error that stops the loop
                // returns the zeros set above rather than partial counts.
                retVal.Placed = iPlaced;
                retVal.NotPlaced = iNotPlaced;
                retVal.NotEnclosed = iNotEnclosed;
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Space version of GetRoomCounts, with the same three buckets and the same all-or-nothing
        /// copy of the counts after the loop.
        /// </summary>
        private RoomCounts GetSpaceCount(Document doc)
        {
            RoomCounts retVal = new RoomCounts();
            var iPlaced = 0;
            var iNotPlaced = 0;
            var iNotEnclosed = 0;

            retVal.Placed = iPlaced;
            retVal.NotPlaced = iNotPlaced;
            retVal.NotEnclosed = iNotEnclosed;

            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                anElmList.WherePasses(new SpaceFilter());
                foreach (Space anElem in anElmList)
                {
                    try
                    {
                        #region Determine if the element is placed
                        if (anElem.Area > 0)
                        {
                            iPlaced++;
                        }
                        else if (anElem.Location == null)
                        {
                            iNotPlaced++;
                        }
                        else
                        {
                            iNotEnclosed++;
                        }
                        #endregion
                    }
                    catch { }
                }
                retVal.Placed = iPlaced;
                retVal.NotPlaced = iNotPlaced;
                retVal.NotEnclosed = iNotEnclosed;
            }
            catch { }
            return retVal;
        }


        #endregion
        #region ViewTypes

        /// <summary>
        /// Counts non-type views by ViewType text into the shared countsByViewType dictionary. It
        /// also counts the distinct view filter ids used across all views. For example, views with
        /// filters {5, 7} and {7} give viewFilterCt 2. On failure both out values are 0, but the
        /// dictionary keeps whatever was counted before the error.
        /// </summary>
        private Dictionary<string, int> GetViewTypes(Document doc, out int viewCt, out int viewFilterCt)
        {
            // Clearing first keeps counts from an earlier document or call from adding to this
            // one.
            countsByViewType.Clear();
            ICollection<ElementId> viewFilters = new List<ElementId>();
            List<long> ids = new List<long>();
            try
            {
                IList<Element> l = new FilteredElementCollector(doc)
                            .OfCategory(BuiltInCategory.OST_Views)
                            .WhereElementIsNotElementType()
                            .ToElements();

                foreach (Element c in l)
                {
                    viewFilters.Clear();
                    View v = c as View;
                    AddCount(v.ViewType.ToString(), 1);
                    viewFilters = v.GetFilters();
                    foreach (ElementId id in viewFilters)
                    {
                        // List.Contains is a linear scan; it keeps each filter id counted only
                        // once, however many views use it.
                        if (!ids.Contains(id.ConvertedValue()))
                        {
                            ids.Add(id.ConvertedValue());
                        }
                    }
                }
                viewCt = l.Count;

                viewFilterCt = ids.Count;
            }
            catch
            {
                viewCt = 0;
                viewFilterCt = 0;
            }
            return countsByViewType;
        }

        /// <summary>
        /// Adds cnt to the tally for key, creating the entry when the key is new. For example,
        /// three FloorPlan views give "FloorPlan" = 3.
        /// </summary>
        private void AddCount(string key, int cnt)
        {
            if (countsByViewType.ContainsKey(key))
            {
                int current;
                countsByViewType.TryGetValue(key, out current);
                countsByViewType[key] = current + cnt;
            }
            else
            {
                countsByViewType.Add(key, cnt);
            }
        }

        #endregion

        /// <summary>
        /// Counts Material elements; returns 0 if collecting throws.
        /// </summary>
        private int GetMaterials(Document doc)
        {
            int ict = 0;
            try
            {
                ict = new FilteredElementCollector(doc)
                    .OfClass(typeof(Material))
                    .ToElements()
                    .Count();
            }
            catch
            { ict = 0; }
            return ict;
        }

        /// <summary>
        /// Counts worksets of kind UserWorkset; returns 0 if collecting throws, for example when
        /// the document is not workshared.
        /// </summary>
        private int GetStandardWorksets(Document doc)
        {
            int ict = 0;
            try
            {
                FilteredWorksetCollector fwc = new FilteredWorksetCollector(doc);
                fwc.OfKind(WorksetKind.UserWorkset);
                ict = fwc.ToWorksets().Count;
            }
            catch { ict = 0; }
            return ict;
        }

        /// <summary>
        /// Counts Level elements; returns 0 if collecting throws.
        /// </summary>
        private int GetLevelCount(Document doc)
        {
            int ict = 0;
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(doc);

                ict = fec.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements().Count();
            }
            catch { ict = 0; }
            return ict;
        }

        #region Area Analysis Methods

        /// <summary>
        /// Sums room area per level name, or space area if the document has no rooms, and returns
        /// text totals sorted by level name. Collecting is outside any try, so an error reading a
        /// room's level or area goes to the caller.
        /// </summary>
        public List<MyPair> GetRoomOrSpacesArea(Document doc)
        {
            List<MyItem> roomItems = new List<MyItem>();
            List<MyPair> retVal = new List<MyPair>();
            FilteredElementCollector roomList = new FilteredElementCollector(doc);
            roomList.WherePasses(new RoomFilter());
            if (roomList.Count() > 0)
            {
                foreach (Room rm in roomList)
                {
                    roomItems.Add(new MyItem
                    {
                        ElementId = rm.Id.ConvertedValue(),
                        ElementName = "Room",
                        LevelName = rm.Level.Name,
                        Value = rm.Area
                    });
                }
            }
            else
            {
                FilteredElementCollector spList = new FilteredElementCollector(doc);
                spList.WherePasses(new SpaceFilter());
                foreach (Space sp in spList)
                {
                    roomItems.Add(new MyItem
                    {
                        ElementId = sp.Id.ConvertedValue(),
                        ElementName = "Space",
                        LevelName = sp.Level.Name,
                        Value = sp.Area
                    });
                }
            }
            try
            {
                // Groups by level name, so two levels sharing a name are summed into one row.
                foreach (var item in roomItems.GroupBy(x => x.LevelName).Select(c => new
                {
                    Type = c.Key,
                    Total = c.Sum(p => p.Value)
                }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.Type,
                        Value = item.Total.ToString("####0.####")
                    };
                    retVal.Add(o);
                }
            }
            catch
            { }
            // Key order is string order, so "Level 10" sorts before "Level 2".
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }

        /// <summary>
        /// Sums room area per level only, with no space fallback. It adds IntegerValue next to the
        /// text total. A document with no rooms returns an empty list.
        /// </summary>
        public List<MyPair> GetRoomsArea(Document doc)
        {
            List<MyItem> roomItems = new List<MyItem>();
            List<MyPair> retVal = new List<MyPair>();
            FilteredElementCollector anElmList = new FilteredElementCollector(doc);
            anElmList.WherePasses(new RoomFilter());
            if (anElmList.Count() > 0)
            {
                foreach (Room rm in anElmList)
                {
                    roomItems.Add(new MyItem
                    {
                        ElementId = rm.Id.ConvertedValue(),
                        LevelName = rm.Level.Name,
                        Value = rm.Area
                    });
                }
            }
            try
            {
                foreach (var item in roomItems.GroupBy(x => x.LevelName).Select(c => new
                {
                    Type = c.Key,
                    Total = c.Sum(p => p.Value)
                }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.Type,
                        Value = item.Total.ToString("####0.####"),
                        IntegerValue = Convert.ToInt32(item.Total)
                    };
                    retVal.Add(o);
                }
            }
            catch { }
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }

        /// <summary>
        /// Counts rooms per level name. Each room adds Value 1, so the summed Total is the count,
        /// and the format gives plain whole numbers such as "3".
        /// </summary>
        public List<MyPair> GetRoomsCount(Document doc)
        {
            List<MyItem> roomItems = new List<MyItem>();
            List<MyPair> retVal = new List<MyPair>();
            FilteredElementCollector anElmList = new FilteredElementCollector(doc);
            anElmList.WherePasses(new RoomFilter());
            if (anElmList.Count() > 0)
            {
                foreach (Room rm in anElmList)
                {
                    roomItems.Add(new MyItem
                    {
                        ElementId = rm.Id.ConvertedValue(),
                        LevelName = rm.Level.Name,
                        Value = 1
                    });
                }
            }
            try
            {
                foreach (var item in roomItems.GroupBy(x => x.LevelName).Select(c => new
                {
                    Type = c.Key,
                    Total = c.Sum(p => p.Value)
                }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.Type,
                        Value = item.Total.ToString("####0.####"),
                        IntegerValue = Convert.ToInt32(item.Total)
                    };
                    retVal.Add(o);
                }
            }
            catch { }
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }
        #endregion

        #region Additional Analysis Methods

        /// <summary>
        /// Counts spaces per level name the same way GetRoomsCount counts rooms; collecting is
        /// outside the try, so errors reading a space's level go to the caller.
        /// </summary>
        public List<MyPair> GetSpacesCount(Document doc)
        {
            List<MyItem> spaceItems = new List<MyItem>();
            List<MyPair> retVal = new List<MyPair>();
            FilteredElementCollector anElmList = new FilteredElementCollector(doc);
            anElmList.WherePasses(new SpaceFilter());
            foreach (Space sp in anElmList)
            {
                spaceItems.Add(new MyItem
                {
                    ElementId = sp.Id.ConvertedValue(),
                    LevelName = sp.Level.Name,
                    Value = 1
                });
            }
            try
            {
                foreach (var item in spaceItems.GroupBy(x => x.LevelName).Select(c => new
                {
                    Type = c.Key,
                    Total = c.Sum(p => p.Value)
                }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.Type,
                        Value = item.Total.ToString("####0.####"),
                        IntegerValue = Convert.ToInt32(item.Total)
                    };
                    retVal.Add(o);
                }
            }
            catch { }
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }

        /// <summary>
        /// Sums space area per level name in internal units, giving a text total and a rounded
        /// IntegerValue, sorted by level name.
        /// </summary>
        public List<MyPair> GetSpacesArea(Document doc)
        {
            List<MyItem> spaceItems = new List<MyItem>();
            List<MyPair> retVal = new List<MyPair>();
            FilteredElementCollector anElmList = new FilteredElementCollector(doc);
            anElmList.WherePasses(new SpaceFilter());
            foreach (Space sp in anElmList)
            {
                spaceItems.Add(new MyItem
                {
                    ElementId = sp.Id.ConvertedValue(),
                    LevelName = sp.Level.Name,
                    Value = sp.Area
                });
            }
            try
            {
                foreach (var item in spaceItems.GroupBy(x => x.LevelName).Select(c => new
                {
                    Type = c.Key,
                    Total = c.Sum(p => p.Value)
                }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.Type,
                        Value = item.Total.ToString("####0.####"),
                        IntegerValue = Convert.ToInt32(item.Total)
                    };
                    retVal.Add(o);
                }
            }
            catch { }
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }

        /// <summary>
        /// Counts families per family category name and returns (category, count) pairs sorted by
        /// category name. A family whose category can't be read ends the loop, and only the groups
        /// from families read before it are returned.
        /// </summary>
        public List<MyPair> GetFamilyCategoryCount(Document doc)
        {
            List<MyPair> retVal = new List<MyPair>();
            List<MyItem> items = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                var list = anElmList.OfClass(typeof(Family)).ToElements().ToList();

                foreach (Family item in list)
                {
                    items.Add(new MyItem
                    {
                        ElementId = item.Id.ConvertedValue(),
                        CategoryName = item.FamilyCategory.Name
                    });
                }

                // The GroupBy overload with a result selector gives one (name, count) per
                // category; for example, four door families give ("Doors", 4).
                foreach (var item in items.GroupBy(n => n.CategoryName, (key, values) => new { GroupName = key, GroupCt = values.Count() }))
                {
                    MyPair o = new MyPair
                    {
                        Key = item.GroupName,
                        IntegerValue = item.GroupCt,
                    };
                    retVal.Add(o);
                }
            }
            catch { }
            retVal = retVal.OrderBy(x => x.Key).ToList();
            return retVal;
        }

        /// <summary>
        /// Returns the families whose IsInPlace matches isInplace. Through categories it also
        /// returns each of their category names once, with the category id as text for Key.
        /// </summary>
        public List<MyItem> GetFamiliesAndCategories(Document doc, bool isInplace, out List<MyPair> categories)
        {
            categories = new List<MyPair>();
            List<string> categoryNames = new List<string>();
            List<MyItem> items = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                var list = anElmList.OfClass(typeof(Family)).ToElements().ToList();
                var categoryName = string.Empty;

                foreach (Family item in list)
                {
                    // Skip families whose in-place state doesn't match the request.
                    if (item.IsInPlace != isInplace)
                    {
                        continue;
                    }
                    items.Add(new MyItem
                    {
                        ElementId = item.Id.ConvertedValue(),
                        ElementName = item.Name,
                        CategoryName = item.FamilyCategory.Name
                    });
                    categoryName = item.FamilyCategory.Name;
                    // Only the first family seen in a category adds a pair, so categories has no
                    // repeated names.
                    if (!categoryNames.Contains(categoryName))
                    {
                        categoryNames.Add(categoryName);
                        categories.Add(new MyPair
                        {
                            Key = item.FamilyCategory.Id.ToString(),
                            Value = categoryName
                        });
                    }
                }
                // Sorting happens inside the try, so after a failure categories may be partial and
                // unsorted; items are returned in collector order.
                categories = categories.OrderBy(x => x.Value).ToList();
            }
            catch { }
            return items;
        }

        /// <summary>
        /// Filters a list from GetFamiliesAndCategories down to one category name, with a
        /// case-sensitive match; the document is not read. An item with a null CategoryName makes
        /// the whole filter fall to the catch and return an empty list.
        /// </summary>
        public List<MyItem> GetFamiliesByCategory(Document doc, List<MyItem> allFamilies, string category)
        {
            List<MyItem> retVal = new List<MyItem>();
            try
            {
                retVal = allFamilies.Where(x => x.CategoryName.Equals(category)).ToList();
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Returns the family types (FamilySymbol) whose FamilyName matches familyName exactly and
        /// case-sensitively, or an empty list on error.
        /// </summary>
        public List<MyItem> GetTypesByFamilyName(Document doc, string familyName)
        {
            List<MyItem> retVal = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                var symbols = anElmList.OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Where(x => x.FamilyName.Equals(familyName)).ToList();

                foreach (FamilySymbol s in symbols)
                {
                    retVal.Add(new MyItem
                    {
                        ElementId = s.Id.ConvertedValue(),
                        ElementName = s.Name
                    });
                }
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// Returns placed instances whose family name equals familyName and whose own Name equals
        /// typeName, with level and workset names resolved for each.
        /// </summary>
        public List<MyItem> GetInstancesByTypeName(Document doc, string familyName, string typeName)
        {
            List<MyItem> retVal = new List<MyItem>();
            try
            {
                FilteredElementCollector anElmList = new FilteredElementCollector(doc);
                // The query runs fully in ToList before the loop, so an error here returns an
                // empty list, while an error in the loop returns the items added so far.
                var fis = anElmList.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(x => x.Symbol.Family.Name.Equals(familyName)).Where(x => x.Name.Equals(typeName)).ToList();

                foreach (FamilyInstance fi in fis)
                {
                    retVal.Add(new MyItem
                    {
                        ItemGuid = fi.UniqueId.ToString(),
                        ElementId = fi.Id.ConvertedValue(),
                        ElementName = familyName,
                        CategoryName = fi.Category.Name,
                        Descr1 = fi.Symbol.Name,
                        Descr2 = fi.Name,
                        LevelName = GetLevel(doc, fi.LevelId),
                        Workset = GetWorksetName(doc, fi.Id)
                    });
                }
            }
            catch { }
            return retVal;
        }
        #endregion

        #region ViewsonSheets.

        /// <summary>
        /// Returns one MyItem per non-type view, with its ViewType text in CategoryName. Through
        /// viewTypes it also returns a count for each type, sorted by type name. For example, three
        /// floor plans and one section give [FloorPlan 3, Section 1].
        /// </summary>
        public List<MyItem> GetViewTypesAndNames(Document doc, out List<MyPair> viewTypes)
        {
            viewTypes = new List<MyPair>();
            List<string> vTypes = new List<string>();
            List<MyItem> items = new List<MyItem>();
            try
            {
                IList<Element> l = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_Views)
                        .WhereElementIsNotElementType()
                        .ToElements();
                var vtype = string.Empty;
                foreach (Element ele in l)
                {
                    View v = ele as View;
                    vtype = v.ViewType.ToString();
                    items.Add(new MyItem
                    {
                        ElementId = v.Id.ConvertedValue(),
                        ElementName = v.Name,
                        CategoryName = vtype
                    });
                    // vTypes records the types already seen, so the first view of a type creates
                    // its pair with count 1 and later views add to it.
                    if (!vTypes.Contains(vtype))
                    {
                        vTypes.Add(vtype);
                        viewTypes.Add(new MyPair
                        {
                            Key = vtype,
                            IntegerValue = 1
                        });
                    }
                    else
                    {
                        var curView = viewTypes.Where(p => p.Key == vtype).First();
                        if (curView != null)
                        {
                            curView.IntegerValue = curView.IntegerValue + 1;
                        }
                    }
                }
                // Sorting is inside the try, so after an error viewTypes may be partial and
                // unsorted.
                viewTypes = viewTypes.OrderBy(x => x.Key).ToList();
            }
            catch { }
            return items;
        }

        /// <summary>
        /// Filters a list from GetViewTypesAndNames by ViewType text, which that method stores in
        /// CategoryName; the match is case-sensitive and the document is not read.
        /// </summary>
        public List<MyItem> GetViewsByViewName(Document doc, List<MyItem> allViews, string viewType)
        {
            List<MyItem> retVal = new List<MyItem>();
            try
            {
                retVal = allViews.Where(x => x.CategoryName.Equals(viewType)).ToList();
            }
            catch { }
            return retVal;
        }

        public List<MyVport> GetVportsByViewName(Document doc, List<MyVport> allViews, string viewType)
        {
            var retVal = new List<MyVport> { };
            return retVal;
        }
        #endregion
    }
}
