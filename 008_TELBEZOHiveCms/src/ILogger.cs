using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;
using System;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// File logger; Configure must be called before writing so that the folder, frequency and user
    /// are set.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Old log files are deleted only when deleteOldLogFiles is true, using the given number of
        /// days as the age limit.
        /// </summary>
        void Configure(string logFolderPath, LogFrequency logFrequency, string activeUserEmail, bool deleteOldLogFiles, int deleteLogFileOlderThanNoOfDays);

        void LogMethodStart(string methodName, Type type);

        void LogMethodEnd(string methodName, Type type);

        void LogException(Exception ex, string when);

        void LogInformation(string text);

        void LogWarning(string text);

        void LogError(string text);

        void Log(string text, LogType type);

        /// <summary>
        /// Lets dialogs open or attach the most recent log file.
        /// </summary>
        string GetLatestFilePath();

        EventLoggingDSFunctions CreateEventLogger();

        /// <summary>
        /// The session's event log: every information, warning and error line the program logs this session.
        /// </summary>
        EventLoggingDSFunctions LogWriter { get; }

        /// <summary>
        /// Debug texts; writeToTrace also sends the line to the trace listeners.
        /// </summary>
        void LogDebug(string text, bool writeToTrace = true);

        void LogMessage(string text);

        void LogException(Exception ex, bool writeToTrace);

        void Write(LogEventType type, string message = null, Exception exception = null);
    }
}
