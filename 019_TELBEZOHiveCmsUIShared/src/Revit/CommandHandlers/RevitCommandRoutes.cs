namespace TELBEZO.Hive.Cms.UI.Shared.Revit.CommandHandlers
{
    /// <summary>
    /// The routes of the Revit add-in's local API that change the session (POST, form content).
    /// </summary>
    public static class RevitCommandRoutes
    {
        public const string OpenFile = "/api/files/openfile";

        public const string OpenFileOnly = "/api/files/openfile2";

        public const string OpenFileWithExternalEvent = "/api/files/openfile-withextevent";

        public const string OpenProject = "/api/files/openproject";

        public const string OpenTemplate = "/api/files/opentemplate";

        public const string CloseViews = "/api/activedocument/elements/views/close";

        public const string Viewports = "/api/activedocument/elements/views/vports";

        public static string ElementImage(int elementId) => $"/api/activedocument/elements/{elementId}/image";
    }
}
