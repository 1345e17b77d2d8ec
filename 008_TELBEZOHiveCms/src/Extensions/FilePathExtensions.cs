namespace TELBEZO.Hive.Cms.Extensions
{
    using System.IO;

    internal static class FilePathExtensions
    {
        /// <summary>
        /// Whether the path ends in a file extension (".zip", ".rfa", ...); folders and names without
        /// one give false.
        /// </summary>
        internal static bool HasFileExtension(this string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && Path.HasExtension(filePath) && !Directory.Exists(filePath);
        }
    }
}
