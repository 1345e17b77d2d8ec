/*
 * Shows a message in a WPF dialog, followed by a version line built from the assembly's
 * informational version and VersionUtility's Revit version, and by a pointer to the log folder
 * when LoggingTools provides one. The constructor builds the text once; the handlers close the
 * window, copy the text, hide the copy tooltip on mouse leave and open the log directory.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.Views {
    public partial class MessageDialog : Window {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MessageDialog(string message, string title = "HIVE CMS") {
            this.InitializeComponent();

            this.Title = title;

            string version;
            var assemblyProductAttribute = Assembly.GetExecutingAssembly().GetCustomAttribute(typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
            // If either the informational version attribute or the Revit version is missing, the
            // version text becomes "Error" and the copy tooltip gets the same suffix.
            if (assemblyProductAttribute == null || VersionUtility.RevitVersion == null) {
                version = "Error";
                CopyToClipboardToolTip.Content = CopyToClipboardToolTip.Content + " (Error)";
            } else {
                version = assemblyProductAttribute.InformationalVersion;
                var revitVersion = VersionUtility.RevitVersion.ToObject<int>();
                // The earliest Revit version is shown as "revit 2017+"; any other is shown by
                // number, e.g. informational version 1.2.0 with Revit 2021 gives "1.2.0 - revit
                // 2021".
                if (revitVersion == VersionUtility.RevitVersions.EARLIEST) {
                    version = version + " - revit 2017+";
                    CopyToClipboardToolTip.Content = CopyToClipboardToolTip.Content + " - revit 2017+";
                } else {
                    version = version + " - revit " + revitVersion;
                    CopyToClipboardToolTip.Content = CopyToClipboardToolTip.Content + " - revit " + revitVersion;
                }
            }

            var displayMessage = message + "\r\n" + version;
            // Replace strips every "Log.txt" from the path, leaving the folder part of the log
            // file path.
            if (!string.IsNullOrWhiteSpace(LoggingTools.LogFilePath)) displayMessage = displayMessage + "\r\n\r\nTo retrieve more information on the error, please locate the log file at " + LoggingTools.LogFilePath.Replace("Log.txt", "");
            MessageTextBox.Text = displayMessage;

            // The link button and suffix depend on LogFileDirectoryPath, not on the LogFilePath
            // checked above, so either can appear without the other.
            if (!string.IsNullOrWhiteSpace(LoggingTools.LogFileDirectoryPath)) {
                linkButton.ToolTip = LoggingTools.LogFileDirectoryPath;
                linkButton.Visibility = Visibility.Visible;
                MessageTextBoxSuffix.Text = version;
            }
            // The window height is the text box's declared Height plus a fixed 150.
            Height = MessageTextBox.Height + 150;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OkButton_OnClick(object sender, RoutedEventArgs e) => this.Close();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopyToClipboardButton_OnClick(object sender, RoutedEventArgs e) {
            // Copies the full displayed text, including the version line and any log note.
            Clipboard.SetText(MessageTextBox.Text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopyToClipboardButton_OnMouseLeave(object sender, MouseEventArgs e) {
            CopyToClipboardToolTip.IsOpen = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void linkButton_Click(object sender, RoutedEventArgs e) => System.Diagnostics.Process.Start(LoggingTools.LogFileDirectoryPath);
    }
}
