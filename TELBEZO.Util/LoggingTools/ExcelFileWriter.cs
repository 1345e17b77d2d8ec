/*
 * Builds a minimal .xlsx package by hand with ZipArchive. The parts are the content types, the
 * package relationship to the workbook, the workbook with one sheet, its relationship to that
 * sheet, and the sheet itself. The sheet XML is built in memory, every cell an inline string, so
 * no shared strings or styles part is needed. Every text passes through Escape, and AddPart writes
 * each part as UTF-8 without a BOM, behind an XML declaration.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// Writes one table as an Office Open XML workbook (.xlsx): the column names in the first row,
    /// then the rows, every cell as text (dates as yyyy-MM-dd HH:mm:ss).
    /// </summary>
    internal static class ExcelFileWriter
    {
        internal static void Write(string fileName, string sheetName, DataTable table)
        {
            // FileMode.Create replaces an existing file. The zip's central directory is written
            // when the archive is disposed, so the file is complete only after this using ends.
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
            {
                AddPart(zip, "[Content_Types].xml",
                    "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                    "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>" +
                    "</Types>");
                AddPart(zip, "_rels/.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/>" +
                    "</Relationships>");
                // The sheet's r:id must equal the Id in xl/_rels/workbook.xml.rels, and each part
                // name must match its override in [Content_Types].xml.
                AddPart(zip, "xl/workbook.xml",
                    "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">" +
                    "<sheets><sheet name=\"" + Escape(sheetName) + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                AddPart(zip, "xl/_rels/workbook.xml.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/>" +
                    "</Relationships>");

                var sheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
                AppendRow(sheet, 1, table.Columns.Count, c => table.Columns[c].ColumnName);
                // The counter advances only for written rows, so skipped rows leave no gap in the
                // row numbers.
                int rowNumber = 2;
                foreach (DataRow row in table.Rows)
                {
                    // Reading the fields of a deleted row throws DeletedRowInaccessibleException,
                    // so such rows are skipped.
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    AppendRow(sheet, rowNumber++, table.Columns.Count, c => CellText(row[c]));
                }

                sheet.Append("</sheetData></worksheet>");
                AddPart(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }

        private static void AppendRow(StringBuilder sheet, int rowNumber, int columnCount, Func<int, string> text)
        {
            sheet.Append("<row r=\"").Append(rowNumber).Append("\">");
            for (int c = 0; c < columnCount; c++)
            {
                // xml:space="preserve" keeps the leading and trailing spaces of the text.
                sheet.Append("<c r=\"").Append(ColumnName(c)).Append(rowNumber).Append("\" t=\"inlineStr\"><is><t xml:space=\"preserve\">")
                    .Append(Escape(text(c))).Append("</t></is></c>");
            }

            sheet.Append("</row>");
        }

        private static string CellText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }

            // Invariant culture keeps a number like 1.5 from becoming 1,5 on machines that use a
            // comma as the decimal separator.
            return value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a zero-based column index into letters, counting from 1 in base 26 with no zero
        /// digit. Index 25 becomes 26, so Z. Index 27 becomes 28: (28 - 1) % 26 = 1 gives B, then
        /// (28 - 1) / 26 = 1 puts A in front, giving AB.
        /// </summary>
        private static string ColumnName(int index)
        {
            string name = string.Empty;
            for (index++; index > 0; index = (index - 1) / 26)
            {
                name = (char)('A' + (index - 1) % 26) + name;
            }

            return name;
        }

        private static string Escape(string text)
        {
            var builder = new StringBuilder();
            // A null text is written as empty.
            foreach (char c in text ?? string.Empty)
            {
                // Control characters other than tab and line breaks are not allowed in XML 1.0.
                if (c < 0x20 && c != '\t' && c != '\n' && c != '\r')
                {
                    continue;
                }

                builder.Append(c);
            }

            return SecurityElementEscape(builder.ToString());
        }

        /// <summary>
        /// &amp; is replaced first, so the ampersands of the entities added after it are not
        /// escaped twice.
        /// </summary>
        private static string SecurityElementEscape(string text) =>
            text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

        private static void AddPart(ZipArchive zip, string name, string xml)
        {
            // new UTF8Encoding(false) writes no byte order mark. Disposing the writer closes the
            // entry's stream before the next part is created.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                writer.Write(xml);
            }
        }
    }
}
