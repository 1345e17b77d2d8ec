/*
 * Helpers that check Revit file paths before opening or reading them. Documents can be opened
 * directly or queued on an external event that DocumentOpenerExtEvent runs later, and display
 * units and active-document data can be read from opened files. Files can also be compared by
 * version, and copy-paste options are built so that duplicate type names resolve to destination
 * types. Queued opens pass their path through the handler's static field, which QueueDocumentOpen
 * sets just before raising the event.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.FileReader;
using StringResources;

namespace TELBEZO.Hive.Cms.Revit
{
    internal static partial class DocumentUtils
    {
        /// <summary>
        /// The handler and its external event are created once for the type and shared by every
        /// QueueDocumentOpen call.
        /// </summary>
        private static IExternalEventHandler EventHandler { get; } = new DocumentOpenerExtEvent();

        private static ExternalEvent OpenDocumentExtEvent { get; } = ExternalEvent.Create(EventHandler);

        private static string OutputPath { get; set; } = string.Empty;

        /// <summary>
        /// Throws ArgumentNullException for a null, empty or whitespace path and
        /// FileNotFoundException for a path with no file; otherwise it returns without effect.
        /// </summary>
        internal static void ValidateFileExists(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (!File.Exists(path))
            {
                throw new FileNotFoundException(StringTable.GetString(54) + path + StringTable.GetString(126));
            }
        }

        /// <summary>
        /// Get the project display units from a Revit Project
        /// </summary>
        /// <param name="app">The Application for opening Project.</param>
        /// <param name="filePath">The path to the revit file</param>
        /// <param name="fileFunctions">A file reader for extracting unit information from the project file.</param>
        /// <returns>The <see cref="DisplayUnit"/> settings for the project</returns>
        public static DisplayUnit ReadDisplayUnit(Application app, string filePath, RevitFileReadingFunctions fileFunctions)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(StringTable.GetString(132));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(StringTable.GetString(152) + filePath, filePath);
            }

            Document doc = null;
            // This holds true when the file was not open before the call, so the finally block
            // closes only a document this method opened itself and leaves a document the user
            // already had open untouched.
            bool isAlreadyOpen = !app.IsDocumentOpened(filePath);
            try
            {
                doc = app.OpenDocumentAndRespectWorksharingMode(filePath, fileFunctions);
                return doc.GetDisplayUnits();
            }
            finally
            {
                if (doc != null && isAlreadyOpen)
                {
                    // Close(false) discards changes. Any exception from closing is swallowed so it
                    // cannot replace the returned units or the exception already in flight.
                    try
                    {
                        doc.Close(false);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        internal static ActiveRevitDocumentData LoadActiveDocumentData(RevitFileReadingFunctions fileFunctions, string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(StringTable.GetString(132));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(StringTable.GetString(232) + filePath, filePath);
            }

            // The request is stored in Common, and the handler is executed directly rather than
            // raised. The handler reads the request and clears it, so by the return line the
            // opened project is the active document.
            Common.OpenFileProject = new OpenRevitProjectFileRequest { ModelFilePath = filePath, OpenFileAsIs = true };
            // The open event's handler runs here, in the caller's Revit API context, so the data
            // read on the next line is the opened project's.
            new OpenProjectExternalEventHandler().Execute(Common.GetUiApplication());

            return Common.GetUiApplication().GetActiveRevitDocumentData(fileFunctions);
        }

        /// <summary>
        /// Open an existing project
        /// </summary>
        /// <param name="uiApplication">The Revit UI Application</param>
        /// <param name="filePath">the path to the Revit project</param>
        public static void OpenDocumentSafely(UIApplication uiApplication, string filePath)
        {
            if (uiApplication == null)
            {
                throw new ArgumentNullException(StringTable.GetString(302));
            }

            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(StringTable.GetString(132));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(StringTable.GetString(232) + filePath, filePath);
            }

            // If the direct open throws, the exception is swallowed and the open is queued on the
            // external event instead. The caller gets no sign of which path was taken.
            try
            {
                uiApplication.OpenAndActivateDocument(filePath);
            }
            catch
            {
                QueueDocumentOpen(uiApplication.Application, filePath);
            }
        }

        public static void QueueDocumentOpen(Application application, string filePath)
        {
            if (application == null)
            {
                throw new ArgumentNullException(StringTable.GetString(332));
            }

            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(StringTable.GetString(132));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(StringTable.GetString(232) + filePath, filePath);
            }

            // The handler reads the static path only when Revit runs it. A second call before that
            // replaces the path, so only the last queued file is opened.
            DocumentOpenerExtEvent.SetPendingDocumentPath(filePath);
            OpenDocumentExtEvent.Raise();
        }

        internal static bool IsUnsupportedRevitVersion(string path, RevitFileReadingFunctions fileReader)
        {
            // Documents of higher versions cannot be opened in the current application and should be opened in a newer version.
            if (GetRevitFileVersion(path, fileReader) > Common.GetCurrentRevitVersion())
            {
                return true;
            }

            return false;
        }

        internal static int GetRevitFileVersion(string path, RevitFileReadingFunctions fileReader)
        {
            decimal ver = default(decimal);

            // Any read failure leaves ver at zero instead of throwing. The int cast drops a
            // fractional part, so 21.9 becomes 21.
            try
            {
                ver = fileReader.GetRevitVersion(path);
            }
            catch
            {
                // Do nothing.
            }

            return (int)ver;
        }

        internal static CopyPasteOptions CreateCopyPasteOptions()
        {
            // With this handler, copied elements whose type names already exist in the target use
            // the target's types.
            var copyPasteOptions = new CopyPasteOptions();
            copyPasteOptions.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());
            return copyPasteOptions;
        }
    }
}
