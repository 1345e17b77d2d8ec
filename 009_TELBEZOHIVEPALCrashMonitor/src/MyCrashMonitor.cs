using TELBEZO.PAL.Shared;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Management;
using System.Diagnostics;

namespace TELBEZO.HIVE.PAL.CrashMonitor
{
    internal partial class MyCrashMonitor : IDisposable
    {
        #region Properties

        private FileSystemWatcher m_Watcher;
        private ErrorLogger m_ErrorLogger;
        private Dictionary<string, Guid> m_GuidList;
        private ActualRevitQueue m_ActualQueue;
        private PALConnection m_ThisTitle;

        #region Notify Properties

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion Notify Properties

        #endregion Properties

        public MyCrashMonitor(string version, bool postToCloud)
        {
            // Create Objects
            m_GuidList = new Dictionary<string, Guid>();
            m_ErrorLogger = new ErrorLogger();
            m_ActualQueue = new ActualRevitQueue();

            // Estimate May Fail
            m_ThisTitle = new PALConnection("Crash_Monitor", "Classic_CS", version);

            // Start Watcher
            StartWatcher();
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeated Dispose calls. The flag is set whether or not disposing is
            // true.
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion

        #region MyFunctions

        private string Get_FileName(string dumpFile)
        {
            // LastIndexOf gives -1 when there is no backslash, so the +1 makes startIndex 0 and
            // the whole string is kept.
            int startIndex = dumpFile.LastIndexOf('\\') + 1; // Strip out Path and Slash
            string trimmedFile = dumpFile.Substring(startIndex);
            string[] brokenStrings = trimmedFile.Split('_'); // Break Based on '_'
            // The name must contain at least one '_', or indexing [1] throws. "a_b_c.json" gives
            // "a_b".
            return $"{brokenStrings[0]}_{brokenStrings[1]}"; // Return First Two GUID
        }

        /// <summary>
        /// The File Watcher Detected a JSON.  Read The File Into The CrashLog.
        /// Store in Hive And, If Applicable, Cloud
        /// </summary>
        /// <param name="jFile"></param>
        public void Read_CrashData(string jFile)
        {

            // Make Sure File Exists
            if (!File.Exists(jFile))
                return;

            //Open Stream for Reading
            LogCrashObj crashData = new LogCrashObj();
            using (var reader = new JsonTextReader(File.OpenText(jFile)))
            {
                var serializer = new JsonSerializer();
                crashData = serializer.Deserialize<LogCrashObj>(reader);
                reader.Close();
            }

            // Deserialize returns null for an empty file, so nothing is logged or posted.
            if (crashData == null)
                return;

            // Gives, for example, "Revit 2020", which is also the prefix of the "_GD.txt" file
            // name.
            string currentRevitVer = $"Revit {m_ThisTitle.RevitVersion}";
            string poTitle = $"{m_ThisTitle.JobNum}_{m_ThisTitle.Title}";

            // Log To Session File
            Write_SessionLog(crashData, currentRevitVer);

            // Get Session Guid
            Guid sessionGuid = new Guid();
            // For other titles the session GUID comes from SessionKey. The GUID file is still read
            // to refresh m_GuidList, but its result is not used.
            if (!m_ThisTitle.IsC4RTitle)
            {
                sessionGuid = m_ThisTitle.SessionKey;

                // Write Session File If Readable
                if (Read_GuidFile($"{currentRevitVer}_GD.txt"))
                    Read_SessionGuidFile(currentRevitVer);
            }
            else
                if (Read_GuidFile($"{currentRevitVer}_GD.txt"))
                sessionGuid = Read_SessionGuidFile(currentRevitVer);

            // Write Post Object For Crash
            Write_PosterJson(crashData, poTitle, sessionGuid);
        }

        private void Write_SessionLog(LogCrashObj crash, string revitVer)
        {
            // Log To Session File
            string sessionsLoc = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO");
            string mySessionLoc = Path.Combine(sessionsLoc, "session.log");

            string batchGuid = crash.BatchGuid;
            string batchNumber = crash.BatchFileGuidNumber;
            string crashDate = crash.CrashDate;
            using (StreamWriter sW = File.AppendText(mySessionLoc))
            {
                // One line per crash: date | CRASH | version | batch GUID | batch number,
                // separated by " | ".
                string entry = $"{crashDate} | CRASH | {revitVer} | {batchGuid} | {batchNumber}";
                sW.WriteLine(entry);
            }

            // If The Session File Has Gotten Large Then Snip That Sucker
            if (File.Exists(mySessionLoc))
            {
                FileInfo fileInfo = new FileInfo(mySessionLoc);
                // Trim the log once it reaches 64000 bytes. Reversing puts the newest lines first,
                // so the loop keeps the last 500 lines. The second reverse restores chronological
                // order before the file is rewritten. A file of 800 lines becomes its final 500.
                if (fileInfo.Length >= 64000)
                {
                    string[] textLines = File.ReadAllLines(mySessionLoc);
                    Array.Reverse(textLines);
                    List<string> fixedList = new List<string>();
                    // Stops at the line count, so a large file with fewer than 500 very long lines
                    // is rewritten unchanged.
                    for (int i = 0; i < 500 && i < textLines.Length; i++)
                    {
                        fixedList.Add(textLines[i]);
                    }
                    fixedList.Reverse();
                    File.WriteAllLines(mySessionLoc, fixedList);
                }
            }
        }

        private Guid Read_SessionGuidFile(string revitVer)
        {
            // Expand Path To Environment
            string progDat = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO");
            string fName = Path.Combine(progDat, $"{revitVer}_GD.txt");

            // Get The Guid And Package It
            Guid SessionGuid = new Guid();
            if (File.Exists(fName))
            {
                List<string> readText = File.ReadLines(fName).ToList();
                for (int i = 0; i < readText.Count; i++)
                {
                    // Expects lines of the form key=something|guid. A line without '=' or without
                    // '|' throws on indexing.
                    string[] session = readText[i].Split('=');
                    // Every matching line overwrites SessionGuid, so the last match in the file
                    // wins. The match is a substring test on JobNum, not equality.
                    if (session[0].Contains(m_ThisTitle.JobNum))
                    {
                        string[] sGuid = session[1].Split('|');
                        // new Guid throws if the text after '|' is not a valid GUID.
                        SessionGuid = new Guid(sGuid[1]);
                    }
                }
            }

            // Stays the default Guid when the file is missing or no line matches.
            return SessionGuid;
        }

        private bool Read_GuidFile(string filename)
        {

            if (GuidFileExists(filename))
            {
                string guidList = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO");
                string mySessionPath = Path.Combine(guidList, filename);

                // The list is rebuilt on every read, so it reflects only the latest file.
                m_GuidList.Clear();
                IEnumerable<string> readText = File.ReadLines(mySessionPath);
                foreach (string s in readText)
                {
                    string[] split = s.Split('=');
                    // Lines without '=' or with an unparsable GUID are skipped silently.
                    if (split.Length > 1 && Guid.TryParse(split[1], out Guid myGuid))
                    {
                        // Dictionary.Add throws if the same key appears twice in the file.
                        m_GuidList.Add(split[0], myGuid);
                    }
                }
                return true;
            }
            else
                return false;
        }

        private void Write_PosterJson(LogCrashObj obj, string filename, Guid docGuid)
        {
            // ExpandedPath
            // Delete Any Extra Files Over Two
            string nudFolder = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO\\CrashWatch");
            DirectoryInfo di = new DirectoryInfo(nudFolder);
            if (Directory.Exists(nudFolder))
            {
                // Sorted newest first, so index 0, the most recent file, is always kept.
                FileInfo[] files = di.GetFiles().OrderByDescending(x => x.LastWriteTime).ToArray();
                if (files.Length > 1)
                {
                    for (int i = 1; i < files.Length; i++)
                    {
                        // Every file name in the folder must contain '_', or stri[1] throws.
                        string[] stri = files[i].Name.Split('_');
                        // Older files are deleted unless their second segment contains the current
                        // queue GUID.
                        if (!stri[1].Contains(m_ActualQueue.ActualGUID.ToString()))
                        {
                            files[i].Delete();
                        }
                    }
                }
            }


            // Write nud File
            string pFileWrite = Path.Combine(nudFolder, $"Dog_{filename}.nud");
            Poster pObj = new Poster(m_ActualQueue.ActualGUID, m_ActualQueue.ActualNumber, true);

            // AppendText adds to an existing file of the same name. Repeated crashes under one
            // title leave several JSON objects back to back in a single .nud file.
            using (StreamWriter file = File.AppendText(pFileWrite))
            {
                var ser = new JsonSerializer();
                ser.Serialize(file, pObj);
            }
        }

        #endregion MyFunctions

        #region MyFileWatcher Functions

        private void StartWatcher()
        {
            string progFolder = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO\\CrashWatch");
            // When the folder is missing, or the process check fails, no watcher is created and no
            // crashes are picked up.
            if (Directory.Exists(progFolder))
            {
                // Only start it if Revit is running.  Otherwise, there is no point
                if (IsRevitProcessRunning())
                {
                    // Create Watcher
                    m_Watcher = new FileSystemWatcher(progFolder);
                    // Set Events
                    m_Watcher.Error += new ErrorEventHandler(OnError);
                    m_Watcher.Created += new FileSystemEventHandler(OnCreated);

                    m_Watcher.IncludeSubdirectories = false;
                    m_Watcher.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite | NotifyFilters.FileName;
                    m_Watcher.Filter = "*.json";
                    // Begin watching.
                    // Last, after the filter: Mono applies a filter only when it is set before this.
                    m_Watcher.EnableRaisingEvents = true;
                }

            }
        }

        internal bool IsRevitProcessRunning()
        {
            List<Process> processlist = new List<Process>(Process.GetProcesses());

            // Only exact process names match, so no extension and no case difference is allowed.
            // Under Mono a process that ends while the list is read has no name left: it is not counted.
            return processlist.Exists(p => { try { return p.ProcessName is "Revit" || p.ProcessName is "mstdn"; } catch (InvalidOperationException) { return false; } });
        }

        // Have To Restart Because DAMNED FILE WATCHER OF YOURS MIGHT LOOSE CONNECTION!
        private void RestartWatcher()
        {
            // A restart happens only while a matching process runs. Otherwise the old watcher
            // stays disabled until something else restarts it.
            if (IsRevitProcessRunning())
            {
                // Free Up
                if (m_Watcher != null)
                {
                    // Handlers are detached from the old watcher before a new one is made, so one
                    // file does not raise events twice.
                    m_Watcher.Error -= OnError;
                    m_Watcher.Created -= OnCreated;
                    m_Watcher.EnableRaisingEvents = false;
                }
                // Start it up again
                StartWatcher();
            }
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            // Logs the failure first so it is recorded even if the restart creates no watcher.
            m_ErrorLogger.Write_ErrorLog($"{e.GetType()}: {e.GetException()}");
            RestartWatcher();
        }

        // Define the event handlers.
        private void OnCreated(object source, FileSystemEventArgs e)
        {
            // this is required so the LogCrashObj can be written to stream
            System.Threading.Thread.Sleep(500);

            // Specify what is done when a file is changed, created, or deleted.
            try
            {
                Read_CrashData(e.FullPath);
            }
            catch (Exception ex)
            {
                m_ErrorLogger.Write_ErrorLog($"{ex.GetType()}: {ex}");
            }
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Specify what is done when a file is changed, created, or deleted.
            Read_CrashData(e.SignalTime.ToString());
        }

        #endregion MyFileWatcher Functions
    }
}
