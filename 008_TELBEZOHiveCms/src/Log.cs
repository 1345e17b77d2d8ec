using System;
using System.Globalization;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Static logging by level to the program's current log file (through <see cref="Logger"/>), for
    /// code that has no logger of its own. A null value is written as an empty message.
    /// </summary>
    public static class Log
    {
        public static void Error(object value) => new Logger().LogError(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);

        public static void Error(Exception exception, string message) => new Logger().LogException(exception, message);

        public static void Warn(object value) => new Logger().LogWarning(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);

        /// <summary>
        /// A composite format string ("Error Message {0}") and its arguments.
        /// </summary>
        public static void Information(string format, params object[] args) =>
            new Logger().LogInformation(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
    }
}
