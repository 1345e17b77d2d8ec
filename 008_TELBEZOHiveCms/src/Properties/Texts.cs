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
    }
}
