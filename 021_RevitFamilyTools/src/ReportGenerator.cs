using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using TELBEZO.Reporting;

namespace RevitFamilyTools
{
    /// <summary>
    /// The report of the tools' last run.
    /// </summary>
    internal static class ReportGenerator
    {
        internal static TELBEZOReport RevitFamilyToolsReport { get; set; }

        internal static string ReportFile => Path.Combine(Path.GetTempPath(), "RevitFamilyToolsReport.html");
    }
}

namespace RevitFamilyTools.Reporting
{
    internal static class ReportLaunchButtons
    {
        /// <summary>
        /// Writes the last report as an HTML page in the temp folder and opens it with the program the system opens
        /// pages with (when there is one).
        /// </summary>
        internal static void ReportLaunchRequested(object sender, System.EventArgs e)
        {
            if (ReportGenerator.RevitFamilyToolsReport == null) { return; }
            File.WriteAllText(ReportGenerator.ReportFile, ReportGenerator.RevitFamilyToolsReport.ToHtml());
            try
            {
                Process.Start(new ProcessStartInfo(ReportGenerator.ReportFile) { UseShellExecute = true });
            }
            catch (Win32Exception)
            {
                // No program opens pages here; the page stays in the temp folder.
            }
        }
    }
}
