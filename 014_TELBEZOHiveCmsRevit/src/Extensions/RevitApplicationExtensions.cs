/*
 * Reads the state of the running Revit session, and opens or finds documents by file path.
 * GetActiveRevitDocumentData builds a snapshot of the active document: its path, a saved flag, the
 * application version and whether it is a family or project. For a saved workshared project, it
 * also records the central model path and worksharing mode that RevitFileReadingFunctions reads
 * from the file on disk. IsDocumentOpened and GetOpenDocument scan application.Documents and
 * compare paths case-insensitively. OpenDocumentAndRespectWorksharingMode asks the same file
 * reader whether the file is workshared and refuses to open it if so.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.FileReader;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static class RevitApplicationExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ActiveRevitDocumentData GetActiveRevitDocumentData(this UIApplication uiApplication, RevitFileReadingFunctions rff)
        {
            if (uiApplication == null) throw new ArgumentNullException(nameof(uiApplication));
            if (rff == null) throw new ArgumentNullException(nameof(rff));

            var data = new ActiveRevitDocumentData();

            var activeDocument = uiApplication.ActiveUIDocument?.Document;
            // With no active UI document, the returned data keeps all its default values.
            if (activeDocument == null)
                return data;

            var filePath = activeDocument.GetPath();
            data.FilePath = filePath;
            // A path that is blank or does not exist on disk counts as not saved.
            data.IsSaved = !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
            // VersionNumber is parsed as an integer, e.g. "2024" gives 2024; a non-numeric value
            // makes int.Parse throw FormatException.
            data.Version = int.Parse(uiApplication.Application.VersionNumber);
            data.Type = activeDocument.IsFamilyDocument ? Shared.Models.DocumentType.Family : Shared.Models.DocumentType.Project;

            // The file is read only for workshared project documents whose path exists on disk,
            // because the central model data comes from the file itself.
            if (!activeDocument.IsFamilyDocument && activeDocument.IsWorkshared && !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
            {
                var rffData = rff.GetRevitFileInfo(filePath);
                data.CentralModelFilePath = rffData.CentralModelPath;
                data.WorkSharingMode = rffData.WorkSharingModeEnum;
            }

            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDocumentOpened(this Autodesk.Revit.ApplicationServices.Application application, string filePath)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));

            DocumentUtils.ValidateFileExists(filePath);

            foreach (Document doc in application.Documents)
            {
                var path = doc.GetPath();
                // The match ignores case, so "C:\A.rvt" equals "c:\a.rvt", but paths are not
                // normalized, so relative forms or different separators do not match.
                if (!string.IsNullOrWhiteSpace(path) && path.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Opens a document with the given name and returns the reference
        /// to it.
        /// Workshared files are not opened; an exception is thrown for them instead.
        /// </summary>
        /// <param name="application">The application instance</param>
        /// <param name="filePath">The path to the file, including the filename.</param>
        /// <param name="rff">The revit file data access</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Document OpenDocumentAndRespectWorksharingMode(this Autodesk.Revit.ApplicationServices.Application application, string filePath, RevitFileReadingFunctions rff)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));

            DocumentUtils.ValidateFileExists(filePath);

            // The worksharing check runs before OpenDocumentFile, so this method never opens a
            // workshared file; the caller gets a HiveCmsException naming the path.
            if (DocumentUtils.IsFileWorkshared(filePath, rff))
                throw new HiveCmsException("Unable to Open Document File: " + filePath + " Due To Worksharing");

            return application.OpenDocumentFile(filePath);
        }

        /// <summary>
        /// Gets the document if it's open or null if it's not.
        /// </summary>
        /// <param name="application">The application instance</param>
        /// <param name="filePath">The path to the file, including the filename.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Document GetOpenDocument(this Autodesk.Revit.ApplicationServices.Application application, string filePath)
        {
            // Unlike IsDocumentOpened, this only rejects a blank path and does not require the
            // file to exist; it returns null when no open document has a matching path.
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException(nameof(filePath));

            foreach (Document doc in application.Documents)
            {
                var path = doc.GetPath();
                if (!string.IsNullOrWhiteSpace(path) && path.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                    return doc;
            }

            return null;
        }
    }
}
