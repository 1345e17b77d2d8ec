/*
 * Builds an HTML page out of report sections. TELBEZOReport walks its sections in list order, and
 * each section appends its own markup to one shared StringBuilder between the body tags that the
 * report writes itself. A frame section writes its title as a heading, then a bordered table with
 * one tr per row, and shades each cell with its column's back colour. Titles, labels and values
 * are HTML-encoded before they are appended.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;

namespace TELBEZO.Reporting
{
    public abstract class TELBEZOReportSectionDataBase
    {
        /// <summary>
        /// Implementations append to the builder they are given and write no html or body tags,
        /// because ToHtml wraps all sections in those tags.
        /// </summary>
        internal abstract void WriteHtml(StringBuilder html);
    }

    /// <summary>
    /// A titled section of rows.
    /// </summary>
    public class TELBEZOReportSectionDataFrame : TELBEZOReportSectionDataBase
    {
        public string FrameTitle { get; set; }

        public List<TELBEZOReportTableRow> ReportDataRows { get; } = new List<TELBEZOReportTableRow>();

        internal override void WriteHtml(StringBuilder html)
        {
            html.Append("<h2>" + WebUtility.HtmlEncode(FrameTitle) + "</h2>\n<table border=\"1\">\n");
            foreach (var row in ReportDataRows)
            {
                html.Append("<tr>");
                // Example: a row with one column and CellSpans {2, 3} gives a label cell with
                // colspan 2 and a value cell with colspan 3, while {2} gives the value colspan 1.
                // Any other row, including one with CellSpans and several columns, puts each
                // column's label and value together in one cell of span 1.
                if (row.CellSpans != null && row.ReportTableColumns.Count == 1)
                {
                    // One label and value over the spans given: the label's, then the value's.
                    var column = row.ReportTableColumns[0];
                    html.Append(Cell(column, "<b>" + WebUtility.HtmlEncode(column.Label) + "</b>", row.CellSpans[0]));
                    html.Append(Cell(column, WebUtility.HtmlEncode(column.Value), row.CellSpans.Length > 1 ? row.CellSpans[1] : 1));
                }
                else
                {
                    foreach (var column in row.ReportTableColumns)
                    {
                        html.Append(Cell(column, "<b>" + WebUtility.HtmlEncode(column.Label) + "</b> " + WebUtility.HtmlEncode(column.Value), 1));
                    }
                }
                html.Append("</tr>\n");
            }
            html.Append("</table>\n");
        }

        /// <summary>
        /// Both cells of a split row take the same column's colour, which ColorTranslator.ToHtml
        /// writes as a #RRGGBB string or as a colour name.
        /// </summary>
        private static string Cell(TELBEZOReportTableColumn column, string content, int span) =>
            "<td colspan=\"" + span + "\" style=\"background:" + ColorTranslator.ToHtml(column.BackColor) + "\">" + content + "</td>";
    }

    public class TELBEZOReportTableRow
    {
        public List<TELBEZOReportTableColumn> ReportTableColumns { get; } = new List<TELBEZOReportTableColumn>();

        /// <summary>
        /// How many table columns the cells of a one-column row span: its label, then its value.
        /// </summary>
        public int[] CellSpans { get; set; }
    }

    public class TELBEZOReportTableColumn
    {
        public TELBEZOReportTableColumn(string label, string value, Color backColor)
        {
            Label = label;
            Value = value;
            BackColor = backColor;
        }

        public string Label { get; }

        public string Value { get; }

        public Color BackColor { get; }
    }

    /// <summary>
    /// A report of sections, written as an HTML page.
    /// </summary>
    public class TELBEZOReport
    {
        /// <summary>
        /// This is the caller's own list, not a copy, so sections added to it after construction
        /// still appear in ToHtml.
        /// </summary>
        private readonly List<TELBEZOReportSectionDataBase> m_sections;

        public TELBEZOReport(List<TELBEZOReportSectionDataBase> sections)
        {
            m_sections = sections;
        }

        public string ToHtml()
        {
            var html = new StringBuilder("<html><body>\n");
            foreach (var section in m_sections)
            {
                section.WriteHtml(html);
            }
            return html.Append("</body></html>\n").ToString();
        }
    }
}
