/*
 * Turns a WinForms DataGridView into tab-separated text, with one line per row and an optional
 * header line, and can place that text on the clipboard. Only visible columns are exported, and
 * they are taken in the order of the Columns collection.
 */
using System;
using System.Globalization;
using System.Text;

namespace TELBEZO
{
    public static class Utility
    {
        /// <summary>
        /// Puts the grid's rows (and its column headers) on the clipboard as tab-separated text.
        /// </summary>
        public static void CopyToClipboard(System.Windows.Forms.DataGridView grid, bool includeHeaders)
        {
            System.Windows.Forms.Clipboard.SetText(GetExportString(grid, includeHeaders));
        }

        public static string GetExportString(System.Windows.Forms.DataGridView grid, bool includeHeaders)
        {
            var text = new StringBuilder();
            var columns = new System.Collections.Generic.List<System.Windows.Forms.DataGridViewColumn>();
            foreach (System.Windows.Forms.DataGridViewColumn column in grid.Columns)
            {
                // Hidden columns are dropped from both the header line and every row, so the
                // fields of each line stay aligned.
                if (column.Visible) { columns.Add(column); }
            }
            if (includeHeaders)
            {
                text.AppendLine(string.Join("\t", columns.ConvertAll(c => c.HeaderText)));
            }
            foreach (System.Windows.Forms.DataGridViewRow row in grid.Rows)
            {
                // The placeholder row for adding new entries holds no data and is skipped.
                if (!row.IsNewRow)
                {
                    // Each value is read by its column's Index and formatted with the current
                    // culture, so a null cell becomes an empty field.
                    text.AppendLine(string.Join("\t", columns.ConvertAll(c => Convert.ToString(row.Cells[c.Index].Value, CultureInfo.CurrentCulture))));
                }
            }
            return text.ToString();
        }
    }
}
