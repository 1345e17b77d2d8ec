// Stand-in for AutoCAD's document extension methods (AcMgd.dll), written for this project.
using System;
using System.Drawing;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class DocumentCollectionExtension
    {
        /// <summary>
        /// A new document from a template (a .dwt or a drawing; an empty drawing for null or ""), named DrawingN.dwg;
        /// it becomes the active one when document activation is enabled.
        /// </summary>
        public static Document Add(this DocumentCollection documents, string templateFileName)
        {
            if (documents == null) { throw new ArgumentNullException(nameof(documents)); }
            return documents.AddNew(templateFileName);
        }
    }

    public static class DocumentExtension
    {
        /// <summary>
        /// Closes the document without saving it.
        /// </summary>
        public static void CloseAndDiscard(this Document document)
        {
            Core.Application.DocumentManager.Close(document);
        }

        /// <summary>
        /// A preview of the document's drawing window: a blank bitmap of that size (the stand-in draws nothing).
        /// </summary>
        public static Bitmap CapturePreviewImage(this Document document, uint width, uint height)
        {
            if (document == null) { throw new ArgumentNullException(nameof(document)); }
            return new Bitmap((int)width, (int)height);
        }
    }
}
