using Autodesk.Revit.DB;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// IDuplicateTypeNamesHandler is intended to be implemented by the add-in developer in order
    /// to control how elements should be copied when those elements contain TypeElements which
    /// have the same names as TypeElements in the target document.
    /// </summary>
    public class DuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
    {
        /// <returns>
        /// DuplicateTypeAction.UseDestinationTypes is returned to suppress the exception.
        /// </returns>
        public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
        {
            // The target's existing types are kept, and copied elements are remapped to them
            // instead of being renamed duplicates.
            return DuplicateTypeAction.UseDestinationTypes;
        }
    }
}
