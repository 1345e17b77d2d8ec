using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

namespace TELBEZO.Hive.Cms.Acad.Extensions
{
    internal static class DatabaseExtensions
    {
        /// <summary>
        /// Whether the drawing is a Civil 3D one: Civil 3D is loaded and gives the drawing's civil document.
        /// </summary>
        internal static bool IsValidCivilDocument(this Database database)
        {
            try
            {
                return CivilDocument.GetCivilDocument(database) != null;
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }
    }
}
