using System;
using System.IO;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.FileReader;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// The members of DocumentUtils that its callers use and that DocumentUtils.cs does not hold.
    /// </summary>
    internal static partial class DocumentUtils
    {
        /// <summary>
        /// Queues the Dynamo script for the Dynamo external event and returns the active document's data.
        /// </summary>
        internal static ActiveRevitDocumentData LoadDynamoScript(RevitFileReadingFunctions fileFunctions, string filePath)
        {
            ValidateFileExists(filePath);

            Common.PathDynamo = filePath;
            App.dynamoScriptExternalEvent.Raise();

            return Common.GetUIApplication().GetActiveRevitDocumentData(fileFunctions);
        }

        internal static bool IsFileWorkshared(string filePath, RevitFileReadingFunctions fileFunctions)
        {
            return fileFunctions.GetRevitFileInfo(filePath).WorkSharingModeEnum != WorkSharingMode.NotEnabled;
        }

        /// <summary>
        /// Whether the file is the shared parameters file that Revit is set to use.
        /// </summary>
        internal static bool IsFamilyInSharedParamsFile(string filePath, RevitFileReadingFunctions fileFunctions)
        {
            string sharedParametersFile = Common.GetUIApplication().Application.SharedParametersFilename;
            return !string.IsNullOrWhiteSpace(sharedParametersFile)
                && string.Equals(Path.GetFullPath(filePath), Path.GetFullPath(sharedParametersFile), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The size in bytes of the file at the path, or 0 when there is no such file.
        /// </summary>
        internal static long GetFileSize(string filePath, RevitFileReadingFunctions fileFunctions)
        {
            return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
        }
    }
}
