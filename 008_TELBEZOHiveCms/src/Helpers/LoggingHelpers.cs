using System;

namespace TELBEZO.Hive.Cms.Helpers
{
    /// <summary>
    /// Writes errors to the program's current log file on behalf of any object (dialogs, services).
    /// </summary>
    public static class LoggingHelpers
    {
        /// <summary>
        /// Logs the exception, with the action it happened in, as one ERROR line of the current log
        /// file, headed by the name of the logging object's type.
        /// </summary>
        public static void LogError(this object source, Exception ex, string action = null)
        {
            var origin = source?.GetType().Name ?? "HIVE CMS";
            var text = string.IsNullOrEmpty(action) ? $"{origin}: {ex}" : $"{origin}: {action}: {ex}";
            new Logger().LogError(text);
        }
    }
}
