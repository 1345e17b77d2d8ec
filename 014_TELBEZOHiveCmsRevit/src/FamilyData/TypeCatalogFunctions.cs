using System;
using System.IO;
using Autodesk.Revit.DB;

namespace TELBEZO.Revit.TypeCatalogData
{
    /// <summary>
    /// Finds the type catalog of a family: the .txt file of the same name beside the .rfa.
    /// </summary>
    public class TypeCatalogFunctions
    {
        private readonly string callerName;
        private readonly Document document;

        /// <summary>
        /// Functions for a family document; callerName names the calling code in error messages, and the document
        /// is used when a call passes none.
        /// </summary>
        public TypeCatalogFunctions(string callerName, Document document)
        {
            this.callerName = callerName;
            this.document = document;
        }

        /// <summary>
        /// True when the family has a type catalog file.
        /// </summary>
        public bool TypeCatalogFileExists(Document doc)
        {
            string fileName = this.GetTypeCatalogFileName(doc);
            return !string.IsNullOrWhiteSpace(fileName) && File.Exists(fileName);
        }

        /// <summary>
        /// The path of the family's type catalog file (whether or not it exists); empty for a document not saved
        /// to a file.
        /// </summary>
        public string GetTypeCatalogFileName(Document doc)
        {
            doc = doc ?? this.document;
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc), this.callerName + ": no family document.");
            }

            if (string.IsNullOrWhiteSpace(doc.PathName))
            {
                return string.Empty;
            }

            return Path.ChangeExtension(doc.PathName, ".txt");
        }
    }
}
