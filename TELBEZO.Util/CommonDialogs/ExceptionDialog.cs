using System;
using System.Reflection;
using System.Windows.Forms;

namespace TELBEZO.Util.CommonDialogs
{
    public static class ExceptionDialog
    {
        /// <summary>
        /// Shows an error to the user, with the program that called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowDialog(Exception exception) =>
            ShowDialog(exception, "Error", Assembly.GetCallingAssembly(), Environment.OSVersion.ToString(), null, null, null);

        /// <summary>
        /// Shows an error to the user: its message and those of its inner exceptions that it does not
        /// already hold, and the program and host it happened in.
        /// </summary>
        public static void ShowDialog(Exception exception, string caption, Assembly assembly, string operatingSystem, string application, string applicationVersion, IWin32Window owner)
        {
            string message = exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                message += message.Contains(inner.Message) ? "" : Environment.NewLine + Environment.NewLine + inner.Message;
            }

            string text = message + Environment.NewLine + Environment.NewLine + assembly.GetName().Name + " " + assembly.GetName().Version +
                Environment.NewLine + application + " " + applicationVersion + ", " + operatingSystem;
            MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
