using System.Reflection;

namespace TELBEZO.Hive.Cms.Shared.Config
{
    /// <summary>The version and environment of the running HIVE CMS.</summary>
    public static class HiveCms
    {
        /// <summary>The version of the program (entry assembly), "1.0.0.0" when it has none.</summary>
        public static string Version
        {
            get
            {
                var version = (Assembly.GetEntryAssembly() ?? typeof(HiveCms).Assembly).GetName().Version;
                return version == null || version.Major == 0 && version.Minor == 0 ? "1.0.0.0" : version.ToString();
            }
        }

        /// <summary>The server environment the program talks to.</summary>
        public static string Environment => "Production";
    }
}
