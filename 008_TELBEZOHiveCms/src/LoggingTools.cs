// Where the program writes its log (the views that point the user at it: MessageDialog), joined to the log file
// of the program's Logger.
using System.IO;

namespace TELBEZO.Hive.Cms
{
    public static class LoggingTools
    {
        /// <summary>
        /// The log file the program is writing to.
        /// </summary>
        public static string LogFilePath => Logger.CurrentLogFilePath;

        /// <summary>
        /// The folder of the program's log files.
        /// </summary>
        public static string LogFileDirectoryPath => Path.GetDirectoryName(Logger.CurrentLogFilePath);
    }
}
