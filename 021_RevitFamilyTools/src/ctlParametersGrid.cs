using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Threading; // thread
using System.IO;        // File I/O for streams, path, etc.
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.Client.Shared;

namespace RevitFamilyTools
{
    /// <summary>
    /// Control to display a list of parameter paramDefinitions from the selected (or just merged) shared parameter file
    /// </summary>
    internal partial class ctlParametersGrid : UserControl
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ctlParametersGrid()
        {
            // Builds the grid, the bound dataset and its binding source, so this must run before
            // SetParametersData fills the dataset.
            InitializeComponent();
        }
        
        /// <summary>
        /// Load a parameter dataset into the datagrid, one row for each parameter
        /// </summary>
        /// <param name="Parameters">Dataset including list of shared parameters</param>
        public void SetParametersData(SharedParametersFileDS Parameters)
        {
            // clear the tables of the dastabase that holds the parameter data for this control
            m_oParameters.Tables[SharedParametersFileDS.SharedParameterDT.TableName].Clear();

            // merge the contents of the given dataset to the one used for display
            m_oParameters.Merge(Parameters, false, MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Create an exportable data string and place it on the clipboard
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">EventArgs Event Arguments</param>
        private void btnCopyParamsToClipboard_Click(object sender, EventArgs e)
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
