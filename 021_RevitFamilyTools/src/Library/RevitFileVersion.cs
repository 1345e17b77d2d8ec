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
                // Files of 2018 and before have no format line: their version stands in the build line,
                // "Autodesk Revit 2017 (Build: 20160606_1515(x64))".
                var format = Regex.Match(info, @"Format: (\d{4})");
                if (!format.Success) { format = Regex.Match(info, @"(\d{4}) \(Build: "); }
                var build = Regex.Match(info, @"Build: (\d{8}_\d{4})");
                BuildVersion = format.Success ? format.Groups[1].Value : "Unknown";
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
