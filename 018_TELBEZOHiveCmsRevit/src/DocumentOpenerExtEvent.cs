/*
 * An external event handler that opens and activates a Revit document whose path is kept in one
 * static field. Because the field is static, every instance reads the same path, and the path must
 * be set before the event is raised.
 */
using System.IO;
using Autodesk.Revit.UI;
using StringResources;
using JetBrains.Annotations;

namespace TELBEZO.Hive.Cms.Revit
{
    internal class DocumentOpenerExtEvent : IExternalEventHandler
    {
        private static string filePath;

        public static string GetPendingDocumentPath()
        {
            return filePath;
        }

        public static void SetPendingDocumentPath(string path)
        {
            filePath = path;
        }

        [UsedImplicitly]
        public void Execute(UIApplication app)
        {
            // If the path is null, or the file does not exist when Revit runs the handler, the
            // call returns without opening anything. The stored path is left as it was.
            if (GetPendingDocumentPath() == null)
            {
                return;
            }

            if (!File.Exists(GetPendingDocumentPath()))
            {
                return;
            }

            app.OpenAndActivateDocument(GetPendingDocumentPath());
        }

        public string GetName()
        {
            return StringTable.GetString(0);
        }
    }
}
