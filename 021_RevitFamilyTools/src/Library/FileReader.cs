using System;

namespace TELBEZO.Revit.FileReader
{
    public static class FileReader
    {
        /// <summary>
        /// Where Revit files are kept by default: the user's documents.
        /// </summary>
        public static string DefaultRevitFileLocation => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
}
