namespace TELBEZO.Hive.Cms.Resources
{
    /// <summary>
    /// Texts of the program's local web API.
    /// </summary>
    public static class WebApiResources
    {
        /// <summary>
        /// Route prefix of version 1 of the local web API; the add-ins post to
        /// http://localhost:&lt;port&gt;/hive-cms.web/v1/RevitProcessHandle/Register.
        /// </summary>
        public const string V1 = "hive-cms.web/v1";

        /// <summary>
        /// The universal sortable date and time pattern ("yyyy'-'MM'-'dd HH':'mm':'ss'Z'").
        /// </summary>
        public const string UniversalSortableDsDateTimeFormat = "u";
    }
}
