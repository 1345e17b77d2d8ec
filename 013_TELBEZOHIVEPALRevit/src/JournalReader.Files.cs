using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELBEZO.HIVE.PAL.Revit
{
    internal partial class JournalReader
    {
        /// <summary>
        /// What the journal tells of the session and of a model: the last command it recorded, and the last path
        /// under which it opened the model.
        /// </summary>
        public static string ProcessJournalFile(string file, string shortFileName)
        {
            string view = FindPreviousFileView(file, shortFileName);
            return "journal " + Path.GetFileName(file) + ": last command " + CheckJournalForInvalidCommand(file, shortFileName) + (view.Length > 0 ? ", model " + view : string.Empty);
        }

        /// <summary>
        /// The last quoted path in the journal whose file name is the model's, with its quotes (e.g. "C:\cache\a.rvt");
        /// empty when there is none or the journal cannot be read.
        /// </summary>
        public static string FindPreviousFileView(string file, string shortFileName)
        {
            string found = string.Empty;
            if (string.IsNullOrEmpty(shortFileName))
            {
                return found;
            }
            try
            {
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        foreach (Match quoted in Regex.Matches(line, "\"[^\"]*\""))
                        {
                            if (quoted.Value.IndexOfAny(new[] { '\\', '/' }) >= 0 && string.Equals(quoted.Value.Trim('"').Split('\\', '/').Last(), shortFileName, StringComparison.OrdinalIgnoreCase))
                            {
                                found = quoted.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return found;
        }
    }
}
