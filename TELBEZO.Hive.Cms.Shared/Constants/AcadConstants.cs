namespace TELBEZO.Hive.Cms.Shared.Constants
{
    /// <summary>File names and extensions used for content of the design applications.</summary>
    public static class AcadConstants
    {
        public static class RevitFamily
        {
            /// <summary>The extension of a Revit family kept in the content cache.</summary>
            public const string CachedRevitFamilyFileExtension = ".rfa";
        }

        public static class SmartLinkFile
        {
            /// <summary>The cache file name (without extension) of a content that is a link to a file.</summary>
            public const string SmartLinkFileNameNoExtensionTitle = "SmartLink";
        }
    }
}
