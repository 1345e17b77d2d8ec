using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// Errors written to the trace listeners.
    /// </summary>
    public static class LogTools
    {
        public static void LogError(string message)
        {
            Trace.TraceError(message);
        }

        public static void LogError(Exception exception, string message)
        {
            Trace.TraceError(message + ": " + exception);
        }
    }

    /// <summary>
    /// The kind of an event that a logger writes.
    /// </summary>
    public enum LogEventType
    {
        Debug,
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// The errors, warnings and information messages gathered while a job runs.
    /// </summary>
    public class EventLogger
    {
        public List<string> Errors { get; } = new List<string>();

        public List<string> Warnings { get; } = new List<string>();

        public List<string> Info { get; } = new List<string>();

        public void Error(string message) => Errors.Add(message);

        public void Warning(string message) => Warnings.Add(message);

        public void Information(string message) => Info.Add(message);
    }

    /// <summary>
    /// Writes time-stamped lines to a log file, creating its folder.
    /// </summary>
    public class LoggingFunctions
    {
        private readonly object _lock = new object();

        public LoggingFunctions(string logFilePath)
        {
            LogFilePath = logFilePath;
        }

        public string LogFilePath { get; }

        public void WriteLine(string text)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogFilePath)));
                File.AppendAllText(LogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
            }
        }
    }

    public static class Try
    {
        /// <summary>
        /// Runs the action; an error it throws is written to the trace and goes no further.
        /// </summary>
        public static void IgnoreError(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Ignored: " + ex);
            }
        }
    }
}

namespace TELBEZO.Util.LoggingTools.Log
{
    using System.IO.Compression;
    using System.Linq;

    /// <summary>
    /// A logger that writes files: where they are, and which they are.
    /// </summary>
    public interface ILogTools
    {
        string LogFileDirectoryPath { get; }

        /// <summary>
        /// The log files, the most recent first.
        /// </summary>
        IEnumerable<FileInfo> GetLogFiles();
    }

    public static class LogFilesFactory
    {
        /// <summary>
        /// The folder of the programs' log files: %LOCALAPPDATA%\TELBEZO\Logs unless set.
        /// </summary>
        public static string LogFolderPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TELBEZO", "Logs");

        /// <summary>
        /// Packs the log files (*.log) of the log folder into one archive at the path; false when there are none.
        /// </summary>
        public static bool CompressLogFiles(string archivePath)
        {
            var files = Directory.Exists(LogFolderPath) ? Directory.GetFiles(LogFolderPath, "*.log", SearchOption.AllDirectories) : new string[0];
            if (files.Length == 0)
            {
                return false;
            }

            using (var archive = new ZipArchive(File.Create(archivePath), ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    var entry = archive.CreateEntry(file.Substring(LogFolderPath.Length).TrimStart('\\', '/'));
                    using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }

            return true;
        }
    }
}
