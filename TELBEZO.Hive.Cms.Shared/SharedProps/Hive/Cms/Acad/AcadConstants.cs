namespace TELBEZO.SharedProps.Hive.Cms.Acad
{
    /// <summary>
    /// File naming constants of the content cache.
    /// </summary>
    public static class AcadConstants
    {
        public static class RevitFamily
        {
            /// <summary>
            /// The extension of a cached Revit family file.
            /// </summary>
            public const string CachedRevitFamilyFileExtension = ".rfa";
        }

        public static class SmartLinkFile
        {
            /// <summary>
            /// The one cache name, without extension, that every link file is kept under.
            /// </summary>
            public const string SmartLinkFileNameNoExtensionTitle = "SmartLinkFile";
        }
    }
}
