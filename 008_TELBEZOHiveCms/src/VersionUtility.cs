// The version of the Revit that hosts the CMS, as the message dialog (MessageDialog) shows it beside the program's
// version. The CMS built here runs on its own: no host sets it, and the dialog then shows "Error" for the version.
using Newtonsoft.Json.Linq;

namespace TELBEZO.Hive.Cms
{
    public static class VersionUtility
    {
        /// <summary>
        /// The host Revit's version year (e.g. 2020), set by the Revit host; null when the CMS runs on its own.
        /// </summary>
        public static JToken RevitVersion { get; set; }

        public static class RevitVersions
        {
            /// <summary>
            /// The earliest Revit version supported, which the dialog labels "2017+".
            /// </summary>
            public const int EARLIEST = 2017;
        }
    }
}
