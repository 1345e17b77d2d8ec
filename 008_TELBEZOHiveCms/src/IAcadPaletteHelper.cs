/*
 * Zips palette files, unpacks a palette zip, and reads a palette path into FileItem entries, with
 * a message returned through an out parameter.
 */
using TELBEZO.Hive.Cms.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms
{
    public interface IAcadPaletteHelper
    {
        void CompressPalette(string zipFilePath, List<string> files);

        void ExtractPalette(string zipFileName);

        List<FileItem> AddAcadElementsFromPalette(string path, out string message);
    }
}
