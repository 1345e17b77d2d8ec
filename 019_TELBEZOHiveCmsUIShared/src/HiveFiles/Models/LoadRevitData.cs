using System.IO;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

namespace TELBEZO.Hive.Cms.UI.Shared.HiveFiles.Models
{
    /// <summary>
    /// What is handed to Revit to load a family: the request and its load options (JSON).
    /// </summary>
    public class LoadRevitFamilyData
    {
        public LoadRevitFamilyRequest Request { get; set; }

        public string LoadOptions { get; set; } = "{}";

        /// <summary>
        /// The full local path of the family file to load (empty when the request has none).
        /// </summary>
        public string GetLocalFilePath() => LocalPath(Request?.FilePath);

        internal static string LocalPath(string filePath) => string.IsNullOrWhiteSpace(filePath) ? string.Empty : Path.GetFullPath(filePath);
    }

    /// <summary>
    /// What is handed to Revit to load a project element (or a Dynamo script): the request and its load options (JSON).
    /// </summary>
    public class LoadRevitProjectElementData
    {
        public LoadRevitProjectElementRequest Request { get; set; }

        public string LoadOptions { get; set; } = "{}";

        /// <summary>
        /// The full local path of the file to load (empty when the request has none).
        /// </summary>
        public string GetLocalFilePath() => LoadRevitFamilyData.LocalPath(Request?.FilePath);
    }
}
