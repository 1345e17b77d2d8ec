using System.Reflection;

namespace TELBEZO.Hive.Cms.UI.Shared
{
    /// <summary>
    /// Values shared by the HIVE CMS programs.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The semantic version this build carries (its informational version, e.g. "4.2.1-beta+abc"), or null when it has none.
        /// </summary>
        public static readonly string APP_SEMANTIC_VERSION =
            typeof(Constants).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
    }
}
