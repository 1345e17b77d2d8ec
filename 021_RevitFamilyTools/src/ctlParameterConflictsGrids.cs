using System;
using System.Data;
using System.Windows.Forms;
using System.Threading; // thread
using System.IO;        // File I/O for streams, path, etc.
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.Client.Shared;

namespace RevitFamilyTools
{
    /// <summary>
    /// Control to display a list of conflicts between two shared parameter files that need to be resolved before merging
    /// </summary>
    internal partial class ctlParameterConflictsGrids : UserControl
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ctlParameterConflictsGrids()
        {
            // Builds the grid, the bound dataset and its binding source, so this must run before
            // SetParameterConflictsData fills the dataset.
            InitializeComponent();
        }

        /// <summary>
        /// Load conflicting parameter definitions into the datagrid, one for each conflict
        /// </summary>
        /// <param name="Conflicts">Dataset of parameter conflicts</param>
        public void SetParameterConflictsData(ParameterConflictDS Conflicts)
        {
            // clear the tables of the dataset
            m_oParameterConflicts.Tables[ParameterConflictDS.ParameterConflictDT.TableName].Clear();

            // merge the contents of the given dataset to the one used for display
            m_oParameterConflicts.Merge(Conflicts, false, MissingSchemaAction.Error);
        }

        /// <summary>
        /// Create an exportable data string and place it on the clipboard
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">EventArgs Event Arguments</param>
        private void btnCopyConflictsToClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor is set on this control only and stays until the copy finishes.
                this.Cursor = Cursors.WaitCursor;
                // Clipboard.SetText throws on a null or empty string or when the clipboard is held
                // by another process, and any such exception goes to the catch below.
                Clipboard.SetText(this.CreateExportString());
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // The exception is logged only when the debug flag is on; the user is
                // always shown its message.
                if (DebugFlags.Component_All)    mf.BlackBox(this.GetType().FullName, ex);
                MessageBox.Show(this, ex.Message, "Copy to Clipboard", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
