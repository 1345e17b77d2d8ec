using System;
using System.IO;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// The extension of a drawing file, with its dot.
        /// </summary>
        public const string DotDWG = ".dwg";

        /// <summary>
        /// The file name of a path without its folder and its extension, e.g. "Lane" for "C:\pkt\Lane.xml".
        /// </summary>
        public static string GetNameOnlyWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        /// <summary>
        /// The file name of a path without its folder, e.g. "Lane.xml" for "C:\pkt\Lane.xml".
        /// </summary>
        public static string GetNameOnly(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        /// <summary>
        /// The size of a file in bytes.
        /// </summary>
        public static long GetFileSizeInBytes(this string filePath)
        {
            return new FileInfo(filePath).Length;
        }

        /// <summary>
        /// When a file was created, in UTC.
        /// </summary>
        public static DateTime GetCreatedDateUtc(this string filePath)
        {
            return File.GetCreationTimeUtc(filePath);
        }

        /// <summary>
        /// When a file was last written, in UTC.
        /// </summary>
        public static DateTime GetLastModifiedDateUtc(this string filePath)
        {
            return File.GetLastWriteTimeUtc(filePath);
        }

        /// <summary>
        /// The kind of content a file holds, by its extension (.rvt, .rfa); Unknown for any other.
        /// </summary>
        public static ContentType GetContentType(string filePath)
        {
            return Enum.TryParse(Path.GetExtension(filePath).TrimStart('.'), true, out ContentType type) && Enum.IsDefined(typeof(ContentType), type) ? type : ContentType.Unknown;
        }
    }
}
