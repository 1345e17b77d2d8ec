using System.Diagnostics;
using System.Windows;

namespace TELBEZO.Util.DebugTools
{
    /// <summary>
    /// How much a line written to the program's log tells: Log1 the least.
    /// </summary>
    public enum LoggingLevel
    {
        Log1,
        Log2,
        Log3
    }

    public static class Notification
    {
        /// <summary>
        /// Writes the error to the trace and shows it to the user.
        /// </summary>
        public static void ShowError(string title, string message)
        {
            Trace.TraceError(title + ": " + message);
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
