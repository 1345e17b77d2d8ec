namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Queries
{
    /// <summary>
    /// The read-only (GET) routes of the Revit add-in's local API.
    /// </summary>
    public static class RevitQueryRoutes
    {
        public const string ActiveDocument = "/api/activedocument";

        public const string ActiveDocumentElements = "/api/activedocument/elements";

        /// <summary>
        /// The units of a file; the path travels Base64Url-encoded as one segment.
        /// </summary>
        public static string FileUnits(string base64UrlFilePath) => $"/api/file/{base64UrlFilePath}/units";
    }
}
