using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Operations
{
    /// <summary>File operations that do not throw.</summary>
    public static class FileActions
    {
        /// <summary>The text of a file, or null when it is missing or cannot be read.</summary>
        public static string TryGetFileContent(string filePath)
        {
            try
            {
                return !string.IsNullOrEmpty(filePath) && File.Exists(filePath) ? File.ReadAllText(filePath) : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (System.UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
