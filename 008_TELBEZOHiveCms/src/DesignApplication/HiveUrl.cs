namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Routes of the Revit add-in's web API (014: RevitFamiliesController "api/revit/families")
    /// that are used without GetUrl, i.e. relative to the base address of the client that sends
    /// them.
    /// </summary>
    public static class HiveUrl
    {
        /// <summary>POST: read a family file's data (and its preview) in Revit.</summary>
        public const string RevitFamily = "api/revit/families/process";
    }
}
