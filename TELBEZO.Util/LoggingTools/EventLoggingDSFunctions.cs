using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// Writes events into an event log DataSet and, when asked, as they happen into a real-time log file
    /// (one tab-separated line an event), a text log file named after the source, and the system's event log.
    /// </summary>
    public partial class EventLoggingDSFunctions
    {
        public EventLoggingDS EventLoggingDS { get; } = new EventLoggingDS();

        public EventLoggingDSFunctions()
        {
        }

        /// <param name="sourceName">The program or part that logs: it names the text log file and the event log source.</param>
        /// <param name="writeImmediatelyToFiles">Each event goes to the real-time log file as it is added.</param>
        /// <param name="createTextLogFile">Each event also goes to the text log file, <c>&lt;temp folder&gt;/&lt;source name&gt;.log</c>.</param>
        /// <param name="createEventLogFile">Each event also goes to the system's event log under the source name.</param>
        public EventLoggingDSFunctions(string sourceName, bool writeImmediatelyToFiles, bool createTextLogFile, bool createEventLogFile)
        {
            SourceName = sourceName;
            WriteImmediatelyToFiles = writeImmediatelyToFiles;
            CreateTextLogFile = createTextLogFile;
            CreateEventLogFile = createEventLogFile;
        }

        public string SourceName { get; }

        public bool WriteImmediatelyToFiles { get; }

        public bool CreateTextLogFile { get; }

        public bool CreateEventLogFile { get; }

        /// <summary>
        /// The file that receives each event as it is added (when the logger writes immediately to files).
        /// </summary>
        public string RealTimeLoggingFile { get; set; }

        /// <summary>
        /// When false, events that go to the real-time log file are not kept in <see cref="EventLoggingDS"/>.
        /// </summary>
        public bool RealTimeLoggingKeepsDataInEventLoggingDS { get; set; } = true;

        /// <summary>
        /// Starts the real-time log file anew: its folder is created, and the file holds only the heading line.
        /// </summary>
        public void RestartRealtimeLogFile()
        {
            if (string.IsNullOrWhiteSpace(RealTimeLoggingFile))
            {
                throw new InvalidOperationException("No real-time logging file is set.");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(RealTimeLoggingFile)));
            File.WriteAllText(RealTimeLoggingFile, "DateTime\tSeverity\tDescription\tDetails" + Environment.NewLine);
        }

        public void AddEvent(SeverityLevel severity, string description)
        {
            AddEvent(severity, description, null);
        }

        public void AddEvent(SeverityLevel? severity, string description, string details)
        {
            AddEvent(severity?.ToString() ?? string.Empty, description, details);
        }

        public void AddEvent(SeverityLevel severity, string description, string details)
        {
            AddEvent(severity.ToString(), description, details);
        }

        /// <summary>
        /// Adds an analytics event as an information event: "category|type" is the description and the
        /// label (what the event is about) the details.
        /// </summary>
        /// <param name="category">The event's category (an enum of the caller's, e.g. FileUpload).</param>
        /// <param name="eventType">What the event reports (an enum of the caller's, e.g. ContentUploaded).</param>
        public void LogEvent(Enum category, Enum eventType, string label)
        {
            AddEvent(SeverityLevel.Information, $"{category}|{eventType}", label);
        }

        private void AddEvent(string severity, string description, string details)
        {
            DateTime now = DateTime.Now;
            string line = string.Join("\t", now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), severity, OneLine(description), OneLine(details));
            bool writtenToRealTimeFile = false;
            if (WriteImmediatelyToFiles && !string.IsNullOrWhiteSpace(RealTimeLoggingFile))
            {
                File.AppendAllText(RealTimeLoggingFile, line + Environment.NewLine);
                writtenToRealTimeFile = true;
            }

            if (CreateTextLogFile)
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), SourceName + ".log"), line + Environment.NewLine);
            }

            if (CreateEventLogFile)
            {
                WriteToSystemEventLog(severity, description, details);
            }

            if (!writtenToRealTimeFile || RealTimeLoggingKeepsDataInEventLoggingDS)
            {
                EventLoggingDS.Event.Rows.Add(now, severity, description, details);
            }
        }

        private void WriteToSystemEventLog(string severity, string description, string details)
        {
            EventLogEntryType type = severity == nameof(SeverityLevel.Error) || severity == nameof(SeverityLevel.Exception) ? EventLogEntryType.Error
                : severity == nameof(SeverityLevel.Warning) ? EventLogEntryType.Warning : EventLogEntryType.Information;
            try
            {
                EventLog.WriteEntry(SourceName, description + Environment.NewLine + details, type);
            }
            catch (Exception ex)
            {
                // Registering a new event source needs administrator rights; the event stays in the other logs.
                Trace.TraceWarning("The event could not be written to the system's event log: " + ex.Message);
            }
        }

        private static string OneLine(string text) =>
            (text ?? string.Empty).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ");
    }
}
