/*
 * Provides the add-in's file-based session and queue helpers and launches its companion
 * executables. Session identity lives in a per-user text file, LocalGuid_<user guid>.txt, under a
 * base path. InitLocalSessionGuid decides, from the running-session count, whether to close the
 * previous session recorded in that file and write a fresh GUID, or to reuse the GUID already
 * there. Other helpers serialize payloads to timestamped JSON files in a queue folder and write or
 * delete marker files named after the current journal. They also start the analytics and server
 * executables from folders beside this assembly, and log failures instead of throwing, except
 * where noted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.PAL.Shared;
using TELBEZO.Util.WPF;
using System.Management;
using System.Diagnostics;
using Newtonsoft.Json;

namespace TELBEZO.HIVE.PAL.Revit
{
    public static partial class PostingUtils
    {
        /// <summary>
        /// Derives a name from the journal path by keeping the text after the last backslash and
        /// swapping its last three characters for "rvt". For example, "C:\J\journal.0042.txt"
        /// becomes "journal.0042.rvt". With no backslash the whole string is used, and a name
        /// shorter than three characters throws.
        /// </summary>
        internal static string GetLastRvtName(Document doc)
        {
            string lastJournal = doc.Application.RecordingJournalFilename;
            int startIndex = lastJournal.LastIndexOf(@"\");
            string LastRvt = lastJournal.Substring(startIndex + 1);
            LastRvt = LastRvt.Substring(0, LastRvt.Length - 3);
            LastRvt += "rvt";
            return LastRvt;
        }

        /// <summary>
        /// Returns false at once for non-workshared documents, so the ".rvt" branch below cannot
        /// run. The target file is
        /// "&lt;cloudQueuePath&gt;\&lt;filename&gt;-&lt;guid&gt;-&lt;yyyyMMddHHmmss&gt;.json" in
        /// UTC, so a second write for the same name and GUID in the same second replaces the first.
        /// Any failure is logged and reported as false.
        /// </summary>
        internal static async Task<bool> WriteToCloudQueueAsync(object obj, string filename, Guid docGuid, bool isWorkshared, string cloudQueuePath)
        {
            if (!isWorkshared)
                return false;
            try
            {
                var data = JsonConvert.SerializeObject(obj);
                if (!filename.StartsWith("file://") && !isWorkshared)
                    filename = filename + ".rvt";
                string filePath = string.Format("{0}\\{1}-{2}-{3}.json", cloudQueuePath, filename, docGuid.ToString(), DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    await sw.WriteAsync(data);
                }
                return true;
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.WriteToCloudQueueAsync(): " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Ensures the current Windows user has a running TELBEZO-Analytics process, starting one
        /// when none exists or when none is owned by this user.
        /// </summary>
        internal static void IsOwnAnalytics()
        {
            // Reading ProcessName can throw InvalidOperationException when a process exits during
            // enumeration, so such processes are treated as non-matches.
            Process[] processes = Array.FindAll(Process.GetProcesses(), p => { try { return p.ProcessName == "TELBEZO-Analytics"; } catch (InvalidOperationException) { return false; } });
            if (processes.Length < 1)
            {
                StartAnalyticsProcess();
                return;
            }
            bool isCurrentUserOwner = false;
            for (int p = 0; p < processes.Length; p++)
            {
                string processOwner = GetProcessOwner(processes[p].Id);
                // The comparison ignores case, so the lower-casing done by GetProcessOwner makes
                // no difference here.
                if (processOwner != null && processOwner.Trim().Equals(Environment.UserName, StringComparison.OrdinalIgnoreCase))
                {
                    isCurrentUserOwner = true;
                    break;
                }
            }
            if (!isCurrentUserOwner)
            {
                StartAnalyticsProcess();
            }
        }

        /// <summary>
        /// Asks WMI for the Win32_Process with this id and calls its GetOwner method, which fills
        /// the array with user and domain. It returns the user name in lower case when GetOwner
        /// reports 0 (success), or null when no process matches or the call fails.
        /// </summary>
        public static string GetProcessOwner(int processId)
        {
            string query = "Select * From Win32_Process Where ProcessID = " + processId;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection processList = searcher.Get();

            foreach (ManagementObject obj in processList)
            {
                string[] argList = new string[] { string.Empty, string.Empty };
                int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                if (returnVal == 0)
                {
                    return argList[0].ToLower();
                }
            }

            return null;
        }

        internal static void StartAnalyticsProcess()
        {
            MyLogger.GetInstance().AddToLog("Attempting to start analytics", sessionRelated: false);
            // Passes the user GUID, the BIM 360 user and the application id to the analytics
            // executable as one pipe-separated argument.
            string exeArgs = string.Format("{0}|{1}|{2}", Common.GetUserGuid(), Common.CurrentBIM360User, Common.GetApplicationId());
            Process newProcess = new Process();
            try
            {
                // The executable is expected in an Accounting subfolder next to this assembly. If
                // it is missing, that is only logged and no process is started.
                string telbezoAnalyticsFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Accounting\TELBEZO-Analytics.exe");
                MyLogger.GetInstance().AddToLog("Starting this analytics: " + telbezoAnalyticsFilePath + ".", sessionRelated: false);
                if (File.Exists(telbezoAnalyticsFilePath))
                {
                    MyLogger.GetInstance().AddToLog("File exists. Starting process.", sessionRelated: false);
                    newProcess.StartInfo.FileName = telbezoAnalyticsFilePath;
                    newProcess.StartInfo.CreateNoWindow = false;
                    newProcess.StartInfo.Arguments = exeArgs;
                    newProcess.Start();
                }
                else
                {
                    MyLogger.GetInstance().AddToLog("File doesn't exist.", sessionRelated: false);
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception trying to start analytics: " + ex.Message);
            }
        }

        internal static async Task<bool> WriteToCloudQueueAsync(System.Collections.Generic.List<object> obj, string filename, Guid docGuid, bool isWorkshared, string cloudQueuePath)
        {
            if (!isWorkshared)
                return false;
            try
            {
                var data = JsonConvert.SerializeObject(obj);
                if (!filename.StartsWith("file://") && !isWorkshared)
                    filename = filename + ".rvt";
                string filePath = string.Format("{0}\\{1}-{2}-{3}.json", cloudQueuePath, filename, docGuid.ToString(), DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    await sw.WriteAsync(data);
                }
                return true;
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.WriteToCloudQueueAsync(): " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The incoming cloudQueuePath is replaced by sessionLogSubscribeUri joined with the
        /// journal-derived .rvt name. A "destPath;docGuid" line is then appended to that file, and
        /// any failure, including the exception WriteLocalGuid throws, is logged.
        /// </summary>
        internal static void NotifyViaTaskDialog(Document doc, string destPath, Guid docGuid, string sessionLogSubscribeUri, string cloudQueuePath)
        {
            try
            {
                string LastRvt = GetLastRvtName(doc);

                cloudQueuePath = Path.Combine(sessionLogSubscribeUri, LastRvt);
                WriteLocalGuid(doc, destPath, docGuid, cloudQueuePath);
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.NotifyViaTaskDialog(): " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the file with the journal-derived .rvt name from cloudQueuePath, the same file
        /// name that NotifyViaTaskDialog writes under its own folder. Errors are logged under the
        /// NotifyViaTaskDialog label.
        /// </summary>
        internal static void SessionHelperCloudNotify(Document doc, string destPath, string cloudQueuePath)
        {
            try
            {
                string LastRvt = GetLastRvtName(doc);
                File.Delete(Path.Combine(cloudQueuePath, LastRvt));
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.NotifyViaTaskDialog(): " + ex.Message);
            }
        }

        /// <summary>
        /// Returns basePath with "\ModelLocalGuid" appended, creating that directory first when it
        /// does not exist.
        /// </summary>
        internal static string CreatePALFolderIfRequired(string basePath)
        {
            string path = basePath + @"\ModelLocalGuid";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Creates the file, or appends to it, with one "destPath;docGuid" line. Appending with
        /// FileShare.ReadWrite lets other handles keep the file open. Any failure is rethrown as a
        /// generic exception for the caller to handle.
        /// </summary>
        private static void WriteLocalGuid(Document doc, string destPath, Guid docGuid, string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    // Create a file to write to. 
                    using (StreamWriter sw = new StreamWriter(path))
                    {
                        sw.WriteLine(destPath + ";" + docGuid.ToString());
                    }
                }
                else
                {
                    using (FileStream fileStream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    using (StreamWriter streamWriter = new StreamWriter(fileStream))
                    {
                        streamWriter.WriteLine(destPath + ";" + docGuid.ToString());
                    }
                }
            }
            catch
            {
                throw new Exception("Can't write doc guid to file");
            }
        }

        /// <summary>
        /// Despite its name, this writes rather than reads: it generates a new GUID, overwrites the
        /// file with it and returns it. The GUID is returned even if the write fails, so the caller
        /// may hold a GUID that is not on disk.
        /// </summary>
        internal static Guid ReadLocalGuid(string path)
        {
            Guid localGuid = Guid.NewGuid();
            try
            {
                // Save a file
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.WriteLine(localGuid.ToString());
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.ReadLocalGuid(): " + ex.Message);
            }
            return localGuid;
        }

        #region local guid

        /// <summary>
        /// The file path is basePath\LocalGuid_&lt;current user guid&gt;.txt. A running-session
        /// count of 1 means this is the user's only session, so any GUID left by an earlier session
        /// is closed and replaced, and a new session is started. Otherwise the existing GUID is
        /// shared with the other sessions. Exceptions are logged without detail.
        /// </summary>
        internal static void InitLocalSessionGuid(DateTimeOffset startTime, bool notifyCloud, string basePath)
        {
            try
            {
                if (Common.GetRunningSessionCount(Common.GetCurrentUserGuid()) == 1)
                {
                    Common.SetLocalGuid(ReadPreviousAndCreateFile(Path.Combine(basePath, "LocalGuid_") + Common.GetCurrentUserGuid() + ".txt", notifyCloud));
                    SessionLog.StartSession(startTime, true);
                }
                else
                {
                    Common.SetLocalGuid(ReadorCreateFile(Path.Combine(basePath, "LocalGuid_") + Common.GetCurrentUserGuid() + ".txt"));
                }
            }
            catch
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.InitLocalSessionGuid()");
            }
        }

        internal static void DeleteLocalGuid(string basePath)
        {
            try
            {
                File.Delete(Path.Combine(basePath, "LocalGuid_") + Common.GetCurrentUserGuid() + ".txt");
            }
            catch
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.DeleteLocalGuid()");
            }
        }

        /// <summary>
        /// Reuses the first line of the file when it is a valid GUID; otherwise a new GUID is
        /// generated and written to the file.
        /// </summary>
        private static Guid ReadorCreateFile(string path)
        {
            Guid docGuid;
            try
            {
                string guidStr = GetGuidFromFileStr(path);
                if (Common.IsValidGuid(guidStr))
                {
                    docGuid = new Guid(guidStr);
                }
                else
                {
                    docGuid = ReadLocalGuid(path);
                }
            }
            catch
            {
                throw new Exception("Can't read doc guid from file");
            }
            return docGuid;
        }

        /// <summary>
        /// Reading the previous GUID also deletes the file. The previous session is closed with the
        /// file's creation time as its start, unless no GUID could be read. A new GUID file is then
        /// written, and its GUID is returned.
        /// </summary>
        private static Guid ReadPreviousAndCreateFile(string path, bool notifyCloud)
        {
            try
            {
                if (File.Exists(path))
                {
                    DateTime creationTime;
                    Guid previousGuid = ReadGuidFromFileGetDateTimeOffset(path, out creationTime);
                    if (!previousGuid.Equals(Guid.Empty))
                    {
                        SessionLog.CloseSession(previousGuid, creationTime, notifyCloud);
                    }
                }
                return ReadLocalGuid(path);
            }
            catch
            {
                throw new Exception("Can't recover session guid from file");
            }
        }

        /// <summary>
        /// Defaults to Guid.Empty and the current UTC time when the file is missing or any step
        /// fails, with errors swallowed. On success it deletes the file after capturing its GUID
        /// and UTC creation time.
        /// </summary>
        internal static Guid ReadGuidFromFileGetDateTimeOffset(string path, out DateTime CreationTime)
        {
            Guid localGuid = Guid.Empty;
            CreationTime = DateTime.UtcNow;
            try
            {
                if (File.Exists(path))
                {
                    localGuid = ReadGuidFromFile(path);
                    CreationTime = File.GetCreationTimeUtc(path);
                    File.Delete(path);
                }
            }
            catch
            { }

            return localGuid;
        }

        /// <summary>
        /// Only the first line is read, and Guid.Empty is returned when that line is not a valid
        /// GUID or reading fails.
        /// </summary>
        private static Guid ReadGuidFromFile(string path)
        {
            Guid localGuid = Guid.Empty;
            try
            {
                using (var sr = new StreamReader(path))
                {
                    var guidStr = sr.ReadLine();
                    if (Common.IsValidGuid(guidStr))
                    {
                        localGuid = new Guid(guidStr);
                    }
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.ReadGuidFromFile(): " + ex.Message);
            }
            return localGuid;
        }

        /// <summary>
        /// Returns the raw first line without validation: an empty string when the file does not
        /// exist, and null when the file is empty, since ReadLine returns null at end of stream.
        /// </summary>
        internal static string GetGuidFromFileStr(string path)
        {
            string localGuid = string.Empty;
            if (!File.Exists(path))
                return localGuid;
            try
            {
                using (var sr = new StreamReader(path))
                {
                    localGuid = sr.ReadLine();
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.GetGuidFromFileStr(): " + ex.Message);
            }
            return localGuid;
        }

        /// <summary>
        /// Uses Type.GetProperty, so the match is case-sensitive and finds only public properties
        /// on the object's runtime type.
        /// </summary>
        internal static bool HasProperty(this object obj, string propertyName)
        {
            return obj.GetType().GetProperty(propertyName) != null;
        }

        internal static void StartExternalServer(string email)
        {
            // Strips embedded quotes and wraps the email in quotes so it reaches the server as a
            // single argument; a null email becomes "".
            email = "\"" + (email ?? string.Empty).Replace("\"", string.Empty) + "\"";
            string currentUserGuid = Common.GetCurrentUserGuid();

            Process newProcess = new Process();
            try
            {
                // Launches PALServer.exe from a PALServer subfolder next to this assembly, passing
                // the quoted email and the current user GUID. UseShellExecute is false, so the
                // executable is started directly, and failures are only logged.
                string telbezoAnalyticsFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"PALServer\PALServer.exe");

                newProcess.StartInfo.Arguments = email + " " + currentUserGuid;
                newProcess.StartInfo.UseShellExecute = false;
                newProcess.StartInfo.FileName = telbezoAnalyticsFilePath;
                newProcess.StartInfo.CreateNoWindow = false;
                newProcess.Start();
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Exception in PostingUtils.StartExternalServer(): " + ex.Message);
            }
        }

        #endregion
    }
}
