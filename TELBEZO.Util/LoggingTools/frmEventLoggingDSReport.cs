/*
 * Builds the controls in InitializeComponent, then fills the list once in the constructor from the
 * Event table of the given EventLoggingDS, skipping deleted rows. The Save button passes the file
 * name chosen in a save dialog to the data set's SaveToExcelFile. Any failure of the save is shown
 * in a message box.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// Shows an event log: one line an event (time, severity, description, details), errors and
    /// warnings coloured, with the counts of each severity under the list. The log can be saved as an
    /// Excel workbook.
    /// </summary>
    public class frmEventLoggingDSReport : Form
    {
        /// <summary>
        /// Kept for saving, which writes the data set rather than the list.
        /// </summary>
        private readonly EventLoggingDS eventLoggingDS;
        private readonly string saveFolder;
        private readonly string saveFileName;
        private Label lblTitle;
        private ListView lvEvents;
        private Label lblCounts;
        private Button btnSave;
        private Button btnClose;

        /// <param name="sourceName">The program that logged the events: the window's caption.</param>
        /// <param name="eventLoggingDS">The events.</param>
        /// <param name="title">The heading above the list (none when null).</param>
        /// <param name="allowSaving">Offers the Save button.</param>
        public frmEventLoggingDSReport(string sourceName, EventLoggingDS eventLoggingDS, string title, bool allowSaving)
            : this(sourceName, eventLoggingDS, title, allowSaving, null, null)
        {
        }

        /// <param name="saveFolder">The folder the save dialog opens in (the documents folder when null).</param>
        /// <param name="saveFileName">The file name the save dialog proposes (one from the source name and the time when null).</param>
        public frmEventLoggingDSReport(string sourceName, EventLoggingDS eventLoggingDS, string title, bool allowSaving, string saveFolder, string saveFileName)
        {
            this.eventLoggingDS = eventLoggingDS ?? throw new ArgumentNullException(nameof(eventLoggingDS));
            this.saveFolder = saveFolder;
            this.saveFileName = saveFileName;
            InitializeComponent();

            // The caption also starts the file name proposed when saving.
            Text = string.IsNullOrWhiteSpace(sourceName) ? "Event Log" : sourceName;
            lblTitle.Text = title ?? string.Empty;
            // A whitespace-only title hides the label, though its text is still set.
            lblTitle.Visible = !string.IsNullOrWhiteSpace(title);
            btnSave.Visible = allowSaving;

            foreach (DataRow row in eventLoggingDS.Event.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                // A DateTime is shown in the current culture's general format. Any other value,
                // such as DBNull, gives an empty cell.
                string time = row["DateTime"] is DateTime dateTime ? dateTime.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
                // as string turns DBNull and other non-text values into null, which then becomes
                // an empty cell.
                string severity = row["Severity"] as string ?? string.Empty;
                var item = new ListViewItem(new[] { time, severity, row["Description"] as string ?? string.Empty, row["Details"] as string ?? string.Empty });
                // The severity text must equal an enum name exactly, case included, to be
                // coloured. Error and Exception share one colour.
                if (severity == nameof(SeverityLevel.Error) || severity == nameof(SeverityLevel.Exception))
                {
                    item.BackColor = Color.MistyRose;
                }
                else if (severity == nameof(SeverityLevel.Warning))
                {
                    item.BackColor = Color.LightYellow;
                }

                lvEvents.Items.Add(item);
            }

            // The total is the number of lines shown, so deleted rows do not count. The three
            // other counts come from the data set.
            lblCounts.Text = string.Format("{0} events: {1} errors, {2} exceptions, {3} warnings",
                lvEvents.Items.Count, eventLoggingDS.GetEventCount(SeverityLevel.Error), eventLoggingDS.GetEventCount(SeverityLevel.Exception), eventLoggingDS.GetEventCount(SeverityLevel.Warning));
        }

        /// <summary>
        /// The list's lines: time, severity, description and details of each event.
        /// </summary>
        public ListView EventList => lvEvents;

        private void btnSave_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Excel workbook (*.xlsx)|*.xlsx";
                dialog.InitialDirectory = saveFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // The time uses hyphens instead of colons, because a file name cannot hold colons.
                dialog.FileName = saveFileName ?? Text + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".xlsx";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    eventLoggingDS.SaveToExcelFile(dialog.FileName, true, null);
                }
                catch (Exception ex)
                {
                    // A failed save is reported and the form stays open.
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Setting DialogResult first makes ShowDialog return OK, also when the form is closed
            // by Enter or Escape, since both press this button.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Anchors let the list grow with the window while the count label and the buttons stay at
        /// the bottom. CenterParent takes effect when the form is shown with ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label { Location = new Point(9, 9), Size = new Size(766, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Font = new Font(Font, FontStyle.Bold), Name = "lblTitle" };
            lvEvents = new ListView { Location = new Point(12, 34), Size = new Size(760, 300), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, View = View.Details, FullRowSelect = true, Name = "lvEvents" };
            lvEvents.Columns.Add("Date/Time", 130);
            lvEvents.Columns.Add("Severity", 90);
            lvEvents.Columns.Add("Description", 360);
            lvEvents.Columns.Add("Details", 170);
            lblCounts = new Label { Location = new Point(9, 344), Size = new Size(500, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Name = "lblCounts" };
            btnSave = new Button { Text = "Save...", Location = new Point(616, 340), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnSave" };
            btnSave.Click += btnSave_Click;
            btnClose = new Button { Text = "Close", Location = new Point(697, 340), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnClose" };
            btnClose.Click += btnClose_Click;
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new Size(784, 372);
            Controls.AddRange(new Control[] { lblTitle, lvEvents, lblCounts, btnSave, btnClose });
            MinimumSize = new Size(400, 200);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
