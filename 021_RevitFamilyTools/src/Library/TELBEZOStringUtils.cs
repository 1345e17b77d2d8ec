using System.IO;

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
}
