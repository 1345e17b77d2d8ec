using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using OpenMcdf;

namespace TELBEZO.RET.Common
{
    /// <summary>
    /// The Revit version a family or project file was saved with, read from the file itself: a Revit file is a
    /// compound file whose BasicFileInfo stream holds its "Format: 2021" and "Build: 20200826_1250(x64)" lines, in
    /// UTF-16. Setting LongFileName reads the file.
    /// </summary>
    public static class RevitFileVersion
    {
        private static string m_longFileName;

        public static string LongFileName
        {
            get { return m_longFileName; }
            set
            {
                m_longFileName = value;
                string info;
                using (var root = RootStorage.OpenRead(value))
                using (var stream = root.OpenStream("BasicFileInfo"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    info = Encoding.Unicode.GetString(memory.ToArray());
                }
                var format = Regex.Match(info, @"Format: (\d{4})");
                var build = Regex.Match(info, @"Build: (\d{8}_\d{4})");
                BuildVersion = format.Success ? format.Groups[1].Value : build.Success ? build.Groups[1].Value : "Unknown";
                BuildDate = build.Success ? DateTime.ParseExact(build.Groups[1].Value, "yyyyMMdd_HHmm", CultureInfo.InvariantCulture) : (DateTime?)null;
            }
        }

        public static string ShortFileName => Path.GetFileName(m_longFileName);

        public static string BuildVersion { get; private set; }

        public static DateTime? BuildDate { get; private set; }

        /// <summary>
        /// The log of the last detection, in the user's application-data folder.
        /// </summary>
        public static string FileVersionsLogXML
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "RevitFamilyTools");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "FileVersions.xml");
            }
        }
    }
}

namespace TELBEZO.RET.SuiteSettingsDAL
{
    /// <summary>
    /// The settings of the suite of tools.
    /// </summary>
    public class SuiteSettingsDAL
    {
    }
}

namespace TELBEZO.Revit.FileReader
{
    public static class FileReader
    {
        /// <summary>
        /// Where Revit files are kept by default: the user's documents.
        /// </summary>
        public static string DefaultRevitFileLocation => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
}

namespace TELBEZO.Revit
{
    public static class Globals
    {
        /// <summary>
        /// The family open in Revit; none when the tools run on their own.
        /// </summary>
        public static string RevitCurrentFamilyPathAndName { get; set; }
    }
}

namespace TELBEZO
{
    public static class TELBEZOStringUtils
    {
        /// <summary>
        /// The folder part of a path, with its trailing separator ("C:\a\" for "C:\a\b.txt"); empty for none.
        /// </summary>
        public static string ExtractPathWithoutFileName(string path)
        {
            string folder = string.IsNullOrEmpty(path) ? null : Path.GetDirectoryName(path);
            return string.IsNullOrEmpty(folder) ? string.Empty : folder + Path.DirectorySeparatorChar;
        }

        public static string ExtractFileNameWithoutExtension(string path) => string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileNameWithoutExtension(path);

        public static string ExtractFileExtension(string path) => string.IsNullOrEmpty(path) ? string.Empty : Path.GetExtension(path);
    }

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
                if (column.Visible) { columns.Add(column); }
            }
            if (includeHeaders)
            {
                text.AppendLine(string.Join("\t", columns.ConvertAll(c => c.HeaderText)));
            }
            foreach (System.Windows.Forms.DataGridViewRow row in grid.Rows)
            {
                if (!row.IsNewRow)
                {
                    text.AppendLine(string.Join("\t", columns.ConvertAll(c => Convert.ToString(row.Cells[c.Index].Value, CultureInfo.CurrentCulture))));
                }
            }
            return text.ToString();
        }
    }
}
