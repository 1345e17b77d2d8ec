namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Extensions
{
    public static class AcadPathExtensions
    {
        /// <summary>
        /// A Windows path the way AutoLISP reads it: forward slashes (null stays null).
        /// </summary>
        public static string ToAcadPath(this string path) => path?.Replace("\\", "/");

        /// <summary>
        /// A path as a file URI for the LOAD: command macros ("file:///C:/...").
        /// </summary>
        public static string ToAcadFileUri(this string path) => path == null ? null : "file:///" + path.ToAcadPath();
    }
}
