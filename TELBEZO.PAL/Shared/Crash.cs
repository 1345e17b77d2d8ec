using System;
using System.IO;
using System.Linq;
using TELBEZO.PAL.CommonSettings;

namespace TELBEZO.PAL.Shared
{
    public static class Common
    {
    }

    /// <summary>
    /// A crash that Revit's crash watcher records in a CrashWatch JSON file.
    /// </summary>
    public class LogCrashObj
    {
        public string BatchGuid { get; set; }

        public string BatchFileGuidNumber { get; set; }

        public string CrashDate { get; set; }
    }

    /// <summary>
    /// What the poster is told to post: a batch of the queue, and whether Revit crashed during it.
    /// </summary>
    public class Poster
    {
        public Poster(Guid batchGuid, int batchNumber, bool crashed)
        {
            BatchGuid = batchGuid;
            BatchNumber = batchNumber;
            Crashed = crashed;
        }

        public Guid BatchGuid { get; }

        public int BatchNumber { get; }

        public bool Crashed { get; }
    }

    /// <summary>
    /// The batch being queued now: the newest queue file (named &lt;name&gt;-&lt;guid&gt;-&lt;yyyyMMddHHmmss&gt;.json) of the
    /// settings' queue folder, and the number of files queued.
    /// </summary>
    public class ActualRevitQueue
    {
        public ActualRevitQueue()
        {
            var folder = new ServiceSettings().QueueDirectory;
            var files = Directory.Exists(folder) ? new DirectoryInfo(folder).GetFiles("*.json").OrderByDescending(f => f.LastWriteTime).ToArray() : new FileInfo[0];
            ActualNumber = files.Length;
            var parts = files.Length == 0 ? new string[0] : Path.GetFileNameWithoutExtension(files[0].Name).Split('-');
            ActualGUID = parts.Length >= 7 && Guid.TryParse(string.Join("-", parts, parts.Length - 6, 5), out Guid guid) ? guid : Guid.Empty;
        }

        public Guid ActualGUID { get; }

        public int ActualNumber { get; }
    }

    /// <summary>
    /// One program's connection to PAL: its job, title and Revit version, and the key of its session.
    /// </summary>
    public class PALConnection
    {
        public PALConnection(string jobNum, string title, string revitVersion)
        {
            JobNum = jobNum;
            Title = title;
            RevitVersion = revitVersion;
        }

        public string JobNum { get; }

        public string Title { get; }

        public string RevitVersion { get; }

        /// <summary>
        /// A Cloud for Revit (C4R) title has its session key in the session GUID file instead.
        /// </summary>
        public bool IsC4RTitle => Title.StartsWith("C4R", StringComparison.OrdinalIgnoreCase);

        public Guid SessionKey { get; } = Guid.NewGuid();
    }

    /// <summary>
    /// Appends errors to error.log beside the session log (%ProgramData%\TELBEZO).
    /// </summary>
    public class ErrorLogger
    {
        public void Write_ErrorLog(string message)
        {
            string folder = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "error.log"), DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
        }
    }
}
