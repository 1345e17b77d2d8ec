using System;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Central place for reporting failures; "when" describes the action that failed.
    /// </summary>
    public interface IExceptionHandler
    {
        void Handle(Exception ex, string when = null, string title = "HIVE CMS");

        void Handle(string message, string title = "HIVE CMS");

        /// <summary>
        /// Writes the exception to the log without showing anything (background work such as
        /// cache refreshes).
        /// </summary>
        void Log(Exception ex, string when = null);
    }
}
