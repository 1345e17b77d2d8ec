namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// The add-in's fixed names and texts.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The Revit version whose files the add-in reads.
        /// </summary>
        internal const string VERSION = "2026";

        /// <summary>
        /// A view name that could not be read, and the error of using it.
        /// </summary>
        internal const string MSG_ERROR_RetrievingName = "<name could not be read>";
        internal const string MSG_ERROR_RetrievingName_Exc = "The name of the active view could not be read.";

        internal static class Export
        {
            internal const string SharedParametersFile = "SharedParameters.txt";
        }

        internal static class Targets
        {
            /// <summary>
            /// The embedded shared parameters template, by its name under the add-in's resources.
            /// </summary>
            internal const string SharedParameterPath = "Revit_Hive_SharedParamsBackup.txt";
        }

        /// <summary>
        /// The separators of supplemental category names and what they read as.
        /// </summary>
        internal static class SupplementalConstants
        {
            internal const string SupplementalDash = "_";
            internal const string SupplementalForwardSlash = "/";
            internal const string SupplementalSpace = " ";
        }
    }
}
