using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Linq;
using TELBEZO.PAL.Shared;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// Main App For HIVE PAL Add-In for Revit Application
    /// </summary>
    public partial class App : IExternalApplication, INotifyPropertyChanged
    {
        /// <summary>
        /// This is used to save newly uploaded warnings to 'all' the existing (unique) ones.
        /// This method returns only the newly uploaded warnings to the calling method.
        /// </summary>
        /// <param name="uniqueDoc"></param>
        /// <param name="theseWarnings"></param>
        /// <param name="overwrite"></param>
        /// <param name="newOnly"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveNewWarningHashes(Guid uniqueDoc, List<LogWarningObj> theseWarnings, bool overwrite, out List<LogWarningObj> newOnly)
        {
            // Always assigned first, so the out value is an empty list, never null, on every path,
            // including overwrite mode and an empty input list.
            newOnly = new List<LogWarningObj>();

            // Overwrite rebuilds the hash set from this batch alone and returns no new warnings,
            // so a fresh baseline never reports its whole contents as new.
            if (overwrite)
            {
                // Clearing first means hashes left over from a previous document cannot survive a
                // rebuild for the current session.
                DocWarningItemHashes.Clear();

                foreach (var theseWarning in theseWarnings)
                {
                    DocWarningItemHashes.Add(new WarningHashObj()
                    {
                        DocSessionId = uniqueDoc,
                        HashValue = theseWarning.HashValue
                    });
                }
            }
            else
            {
                // Append mode compares each warning to every stored hash, a linear scan per item.
                // Example: 200 incoming against 1,000 stored is up to 200,000 comparisons.
                foreach (var theseWarning in theseWarnings)
                {
                    // Matching is by hash value only, across all sessions held in the list, so an
                    // identical warning recorded under another session id counts as already seen.
                    var testWarningHashObj = DocWarningItemHashes.Where(w => w.HashValue == theseWarning.HashValue).FirstOrDefault();

                    // not found - insert to both hash object and return only the new hashes
                    if (testWarningHashObj == null || testWarningHashObj.DocSessionId == Guid.Empty)
                    {
                        WarningHashObj whObj = new WarningHashObj()
                        {
                            DocSessionId = uniqueDoc,
                            HashValue = theseWarning.HashValue
                        };

                        // Adding within the loop means a duplicate hash later in the same batch
                        // will match this entry and will not be returned a second time.
                        DocWarningItemHashes.Add(whObj);
                        newOnly.Add(theseWarning);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Notify the transmitter (the view model) it is time to pass the data from the model to the related view.
        /// </summary>
        public string RefreshType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return refreshType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { refreshType = value; propertyChanged?.Invoke(this, new PropertyChangedEventArgs(value)); }
        }

        /// <summary>
        /// Implementing INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // The add and remove accessors use a compare-and-swap loop so concurrent subscribe
                // and unsubscribe calls do not overwrite each other's change to the handler chain.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    // If another thread replaced the field between the read and this swap, the
                    // returned value differs from previous and the loop retries with the newer
                    // chain.
                    current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                } while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, reduced, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Perform PropertyChanged event
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Update the document properties
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="path"></param>
        /// <param name="uniqueDoc"></param>
        /// <param name="logOnly"></param>
        /// <param name="logWarnings"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateDocumentProperties(global::Autodesk.Revit.DB.Document doc, string path, Guid uniqueDoc, bool logOnly, bool logWarnings)
        {
            try
            {
                // Links are refreshed only when this is not a log-only pass. On log-only passes
                // ExternalLinks and LinkCt keep their earlier values.
                if (!logOnly)
                {
                    UpdateExternalLinks(dataService, doc, path, uniqueDoc);
                }

                if (logWarnings)
                {
                    int warningCount = 0;

                    // The count comes back through the out parameter, apart from the list, and is
                    // shown as text.
                    Warnings = dataService.GetWarnings(doc, uniqueDoc, path, out warningCount);
                    WarningCt = warningCount.ToString();
                }

                // The dictionary indexer throws KeyNotFoundException for an unknown document id.
                // The catch below swallows it, so every later step in this block is skipped for
                // that call.
                DocSession = DocSessionRecords[uniqueDoc];

                GetLastStc(uniqueDoc);

                List<MyItem> levels = dataService.GetLevelsAsMyItem(doc);
                LevelAsMyItem = levels;

                List<MyPair> roomsByLevel = dataService.GetRoomsCount(doc);
                RoomsByLevel = roomsByLevel;

                List<MyPair> spacesByLevel = dataService.GetSpacesCount(doc);
                SpacesByLevel = spacesByLevel;

                // Rooms are chosen only when there are strictly more room levels than space
                // levels. A tie, including both empty, picks spaces (1). Example: 3 room levels
                // and 3 space levels gives 1.
                if (RoomsByLevel.Count > SpacesByLevel.Count)
                {
                    RoomOrSpace = 0;
                }
                else
                {
                    RoomOrSpace = 1;
                }

                List<MyPair> ftByCategory = dataService.GetFamilyCategoryCount(doc);
                FamilyCountsByCat = ftByCategory;

                int sheetCount = dataService.GetSheetCount(doc);
                TotalSheetCt = sheetCount.ToString();
            }
            catch
            {

            }

            // The refresh notice is raised even when the block above failed, so the view always
            // rereads whatever values are currently held.
            RefreshType = Enum.GetName(typeof(RefreshTypeEnum), RefreshTypeEnum.Startup);
        }

        /// <summary>
        /// Get last stc and duration
        /// </summary>
        /// <param name="docId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetLastStc(Guid docId)
        {
            // With no stored sync entry for the document, both the time and the duration get the
            // same fallback text, so the display is never left with the previous document's
            // values.
            if (Instance.LastSTCs.ContainsKey(docId))
            {
                LastSTCDateTime = Instance.LastSTCs[docId].Key;
                LastSTCDuration = Instance.LastSTCs[docId].Value;
            }
            else
            {
                LastSTCDateTime = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1054);
                LastSTCDuration = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1054);
            }
        }

        /// <summary>
        /// Get any viewports
        /// </summary>
        /// <param name="dataService"></param>
        /// <param name="doc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateViewports(IRevitDataService dataService, global::Autodesk.Revit.DB.Document doc)
        {
            // Vports is set to an empty list before the query, so if GetVports throws, the
            // property holds an empty list, not the previous document's viewports.
            List<MyVport> _vports = new List<MyVport>();
            Vports = _vports;

            _vports = dataService.GetVports(doc);
            Vports = _vports;
        }

        /// <summary>
        /// Update external links
        /// </summary>
        /// <param name="dataService"></param>
        /// <param name="doc"></param>
        /// <param name="path"></param>
        /// <param name="uniqueDoc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateExternalLinks(IRevitDataService dataService, global::Autodesk.Revit.DB.Document doc, string path, Guid uniqueDoc)
        {
            // PathName is used as it stands. Contains would throw if it were null.
            string fullPath = doc.PathName;

            // possible cloud path
            if (fullPath.Contains(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1062)))
            {
                // Only paths containing the marker are translated by GetC4rPath. Other paths are
                // passed to GetLinks unchanged.
                fullPath = dataService.GetC4rPath(doc, fullPath);
            }

            //retrieve the external links from the document
            List<LogLinkObj> extLinks = dataService.GetLinks(doc, path, uniqueDoc, fullPath);

            // The links are copied into a new collection, not added to the existing one, so the
            // setter runs and LinkCt is updated from the new count.
            ObservableCollection<LogLinkObj> _extLinksColl = new ObservableCollection<LogLinkObj>();

            foreach (LogLinkObj _extLinksCollMember in extLinks)
            {
                _extLinksColl.Add(_extLinksCollMember);
            }

            ExternalLinks = _extLinksColl;
        }

        /// <summary>
        /// This one requires MyItem because WPF list display does not recognize ids.
        /// This custom MyItem object is designed to facilitate this requirement.
        /// </summary>
        public List<MyItem> RoomsAsMyItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return roomsAsMyItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { roomsAsMyItem = value; }
        }

        /// <summary>
        /// This one requires MyItem because WPF list display does not recognize ids.
        /// This custom MyItem object is designed to facilitate this requirement.
        /// </summary>
        public List<MyItem> LevelAsMyItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return levelAsMyItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { levelAsMyItem = value; }
        }

        /// <summary>
        /// Simple list of Level and Count
        /// </summary>
        public List<MyPair> RoomsOrSpacesByLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return roomsOrSpacesByLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { roomsOrSpacesByLevel = value; }
        }

        /// <summary>
        /// Simple list of Level and Count
        /// </summary>
        public List<MyPair> RoomsByLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return roomsByLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { roomsByLevel = value; }
        }

        /// <summary>
        /// Simple list of Level and Count
        /// </summary>
        public List<MyPair> SpacesByLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return spacesByLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { spacesByLevel = value; }
        }

        /// <summary>
        /// Do we display Rooms or Spaces when refreshing data
        /// </summary>
        public int RoomOrSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return roomOrSpace; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { roomOrSpace = value; }
        }

        /// <summary>
        /// Simple list of Cat and Count
        /// </summary>
        public List<MyPair> FamilyCountsByCat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return familyCountsByCat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { familyCountsByCat = value; }
        }

        /// <summary>
        /// Total view count in doc
        /// </summary>
        public string TotalViewCt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return totalViewCt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { totalViewCt = value; }
        }

        /// <summary>
        /// Total sheet count in doc
        /// </summary>
        public string TotalSheetCt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return totalSheetCt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { totalSheetCt = value; }
        }

        /// <summary>
        /// Total warning count in doc
        /// </summary>
        public string WarningCt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return warningCt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { warningCt = value; }
        }

        /// <summary>
        /// Total warning type count in doc
        /// </summary>
        public string WarningTypeCt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return warningTypeCt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { warningTypeCt = value; }
        }

        /// <summary>
        /// Document being processed
        /// </summary>
        public LogDocSessionExpandedObj DocSession
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return docSession; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { docSession = value; }
        }

        /// <summary>
        /// Unique documents from User DB in LogDocSession table
        /// </summary>
        /// 
        public Dictionary<Guid, LogDocSessionExpandedObj> DocSessionRecords
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return docSessionRecords; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { docSessionRecords = value; }
        }

        /// <summary>
        /// Document IDs unique to each document opened in modelView pane
        /// </summary>
        /// 
        public Dictionary<string, Guid> DocIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return docIds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { docIds = value; }
        }

        /// <summary>
        /// List of view type objects
        /// </summary>
        /// 
        public List<LogViewTypeObj> ViewTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return viewTypes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { viewTypes = value; }
        }

        /// <summary>
        /// Dictionary of last stc pal has uploaded for each doc
        /// </summary>
        /// 
        public Dictionary<Guid, MyPair> LastSTCs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lastSTCs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lastSTCs = value; }
        }

        /// <summary>
        /// Used if the list of warnings needs to be shared amongst types in one session. Temporary.
        /// </summary>
        /// 
        public List<LogWarningObj> Warnings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return warnings; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { warnings = value; }
        }

        /// <summary>
        /// Unique warnings in current document, cleared on document hook-up
        /// </summary>
        /// 
        public List<WarningHashObj> DocWarningItemHashes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return docWarningItemHashes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { docWarningItemHashes = value; }
        }

        /// <summary>
        /// List of AddIns
        /// </summary>
        /// 
        public List<LogAddInObj> AddIns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return addIns; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { addIns = value; }
        }

        /// <summary>
        /// Total external link count in doc
        /// </summary>
        /// 
        public string LinkCt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return linkCt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { linkCt = value; }
        }

        /// <summary>
        /// External links in doc
        /// </summary>
        public ObservableCollection<LogLinkObj> ExternalLinks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return externalLinks; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { externalLinks = value; LinkCt = value.Count.ToString(); }
        }

        /// <summary>
        /// Viewports on sheets in doc
        /// </summary>
        public List<MyVport> Vports
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vports; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { vports = value; }
        }

        /// <summary>
        /// date time of last sync
        /// </summary>
        public string LastSTCDateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lastSTCDateTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lastSTCDateTime = value; }
        }

        /// <summary>
        /// duration of last sync
        /// </summary>
        public string LastSTCDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lastSTCDuration; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lastSTCDuration = value; }
        }

        /// <summary>
        /// Getting image from resource
        /// </summary>
        /// <param name="sampleImageResource"></param>
        /// <returns>ImageSource</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ImageSource GetImageFromResource(string sampleImageResource)
        {
            // A resource name that is missing from the assembly yields a null stream, and the
            // method then returns null instead of throwing.
            Stream st = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(sampleImageResource);
            PngBitmapDecoder dec = null;

            if (st != null)
            {
                // With the default cache option, the decoder may read from the stream after this
                // method returns, which is why the stream is not disposed here.
                dec = new PngBitmapDecoder(st, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }

            BitmapFrame frame = null;

            if (dec != null)
            {
                // Only the first frame of the PNG is used.
                frame = dec.Frames[0];
            }

            return frame;
        }

        /// <summary>
        /// Get the string for a request number
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRequestString(int requestId)
        {

            // The initial value matches cases 0 and 1 and is overwritten on every path through the
            // switch.
            string path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1080);
            // Request numbers pair up, with 0/1, 2/3, 4/5 and 6/7 each mapping to the same string.
            // Any other value, including a negative one, falls to the default string.
            switch (requestId)
            {
                case 0:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1080);
                    break;
                case 1:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1080);
                    break;

                case 2:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1102);
                    break;
                case 3:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1102);
                    break;

                case 4:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1114);
                    break;
                case 5:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1114);
                    break;

                case 6:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1124);
                    break;
                case 7:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1124);
                    break;

                default:
                    path = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1136);
                    break;
            }

            return path;
        }

    }
}
