using Autodesk.Revit.DB;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// A Failures Preprocessor that deletes all warnings.
    /// </summary>
    public class CopyElementFailuresPreprocessor : IFailuresPreprocessor
    {
        /// <summary>
        /// Deletes all warnings and continues processing.
        /// </summary>
        /// <param name="failuresAccessor">The Failures Accessor</param>
        /// <returns>A status of the Processed Failures.</returns>
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            // Only warnings are removed; errors are left in the accessor, so Continue still lets
            // Revit handle them.
            failuresAccessor.DeleteAllWarnings();

            // Continue lets the transaction carry on with the remaining failures instead of
            // rolling back.
            return FailureProcessingResult.Continue;
        }
    }
}
