namespace TELBEZO.Hive.Cms.Properties
{
    /// <summary>
    /// The program's user-facing texts, in the form the resource designer writes them.
    /// </summary>
    internal static class Texts
    {
        /// <summary>
        /// Appended to the AutoCAD block insert tooltip.
        /// </summary>
        internal static string HIVE_CMS_DESIGN_APPLICATION_AUTOCAD_COULD_NOT_FIND_BYLAYER_ALIAS =>
            "The layer alias for ByLayer could not be found; the block is inserted on the current layer.";

        /// <summary>
        /// The About screen's EULA confirmation: its question, its title and its two answers.
        /// </summary>
        internal static string HiveUsers_End_User_License_Text => "The HIVE CMS End User License Agreement will open. Do you want to continue?";

        internal static string EULA_Confirm_Message => "End User License Agreement";

        internal static string Yes => "Yes";

        internal static string No => "No";

        /// <summary>
        /// The About screen's update check: up to date, or {0}: the newer version; the title of both.
        /// </summary>
        internal static string Hive_Up_To_Date => "HIVE CMS is up to date.";

        internal static string Hive_Update_Available => "HIVE CMS {0} is available.";

        internal static string Version_Control_Message => "Version Control";

        /// <summary>
        /// The AutoCAD command macro screen: a name it cannot save under, and a save that failed.
        /// </summary>
        internal static string Unable_To_Save_Object => "Unable to save: enter a name without a backslash.";

        internal static string Updates_Failed => "Saving the changes failed.";
        /// The sort options of the filter pane.
        /// </summary>
        internal static string SortContentByAddedDateNewestFirstText => "Added date (newest first)";

        internal static string SortContentByAddedDateOldestFirstText => "Added date (oldest first)";

        internal static string SortContentByUpdatedDateNewestFirstText => "Updated date (newest first)";

        internal static string SortContentByUpdatedDateOldestFirstText => "Updated date (oldest first)";

        internal static string SortContentByRatingHighestFirstText => "Rating (highest first)";

        internal static string SortContentByRatingLowestFirstText => "Rating (lowest first)";

        internal static string SortContentByNameAscendingText => "Name (A-Z)";

        internal static string SortContentByNameDescendingText => "Name (Z-A)";
    }
}
