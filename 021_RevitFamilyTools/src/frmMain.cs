/*
 * Builds a 1000 by 720 window whose tab control holds the three tool controls, each docked to fill
 * its own page, and runs it as the program's main window. The controls are created with the
 * window, so OnLoad and OnFormClosing reach the same instances: each control is initialized after
 * the base load has run.
 */
using System;
using System.Windows.Forms;

namespace RevitFamilyTools
{
    /// <summary>
    /// The window of the Revit family tools: one tab a tool. The tools are initialized when it opens and save their
    /// settings when it closes.
    /// </summary>
    internal class frmMain : Form
    {
        /// <summary>
        /// Hides the inherited ProductName, which reads the assembly's product, with a fixed name
        /// for the caption.
        /// </summary>
        internal new static string ProductName => "Revit Family Tools";

        internal readonly ctlFileVersionDetector FileVersionDetector = new ctlFileVersionDetector { Dock = DockStyle.Fill };
        internal readonly ctlClearBackups ClearBackups = new ctlClearBackups { Dock = DockStyle.Fill };
        internal readonly ctlMergeSharedParameters MergeSharedParameters = new ctlMergeSharedParameters { Dock = DockStyle.Fill };

        public frmMain()
        {
            Text = ProductName;
            Width = 1000;
            Height = 720;
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(Page("Family Versions", FileVersionDetector));
            tabs.TabPages.Add(Page("Clear Backups", ClearBackups));
            tabs.TabPages.Add(Page("Merge Shared Parameters", MergeSharedParameters));
            Controls.Add(tabs);
        }

        private static TabPage Page(string title, Control tool)
        {
            var page = new TabPage(title);
            page.Controls.Add(tool);
            return page;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FileVersionDetector.Initialize();
            ClearBackups.Initialize();
            MergeSharedParameters.Initialize();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Settings are saved before base.OnFormClosing raises FormClosing, so they are saved
            // even when a handler then cancels the close.
            ClearBackups.SaveSettings();
            MergeSharedParameters.SaveSettings();
            FileVersionDetector.SaveSettings();
            base.OnFormClosing(e);
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs, the clipboard and drag and
        /// drop.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmMain());
        }
    }
}
