namespace TELBEZO.Hive.Cms.UI.Shared.Revit
{
    /// <summary>
    /// Routes of the Revit add-in's local web API, relative to its base address.
    /// </summary>
    public static class HiveUrl
    {
        /// <summary>
        /// POST: reads a family file (its types, parameters and, when asked, a preview image).
        /// </summary>
        public const string RevitFamily = "api/revit/families/process";

        /// <summary>
        /// POST: loads a family into the active document.
        /// </summary>
        public const string LoadRevitFamily = "api/revit/families/load";

        /// <summary>
        /// GET: the families loaded in the active document.
        /// </summary>
        public const string LoadedRevitFamilies = "api/revit/families/loaded";
    }
}
