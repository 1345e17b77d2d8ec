using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using TELBEZO.Util.CommonDialogs;

namespace TELBEZO.Util.LoggingTools
{
    public static class Logging
    {
        /// <summary>
        /// Logs an error that a window caught (to the trace listeners) and shows it to the user over that
        /// window, the message above the error's own text.
        /// </summary>
        public static void Exception(Exception exception, string message, IWin32Window owner)
        {
            Trace.TraceError(message + ": " + exception);
            Exception shown = string.IsNullOrWhiteSpace(message) ? exception : new Exception(message + Environment.NewLine + Environment.NewLine + exception.Message, exception);
            ExceptionDialog.ShowDialog(shown, message, Assembly.GetCallingAssembly(), Environment.OSVersion.ToString(), null, null, owner);
        }
    }
}
