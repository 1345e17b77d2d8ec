using System;
using System.Linq;

namespace TELBEZO.PAL.Shared
{
    /// <summary>
    /// Values written in place of data that is not known.
    /// </summary>
    public static class StandardDataValues
    {
        public const string NotAssigned = "Not Assigned";
    }

    /// <summary>
    /// Names the PAL add-in gives its own files.
    /// </summary>
    public static class Telbezo
    {
        /// <summary>
        /// A local file whose path contains this name is never taken for a central file. The sources only test paths
        /// for it and never tell its value, so this is a neutral name of its own.
        /// </summary>
        public const string ConstDefaultFileName = "TELBEZO_Default.rvt";
    }

    /// <summary>
    /// The program's own settings.
    /// </summary>
    public static class TelbezoSettings
    {
        /// <summary>
        /// The version of this assembly, e.g. "20.0.0.0".
        /// </summary>
        public static string ProgVersion => typeof(TelbezoSettings).Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// Builds the base addresses of the web services.
    /// </summary>
    public static class FormatUri
    {
        /// <summary>
        /// The server of the PAL service settings (<see cref="SettingsService.Endpoint"/>: the local service,
        /// http://localhost:7080, when the settings name none or "(local)") followed by the three parts as path
        /// segments, e.g. BaseUri("Base", "absapi", "App") gives http://localhost:7080/Base/absapi/App.
        /// </summary>
        public static string BaseUri(string first, string second, string third)
        {
            var segments = new[] { first, second, third }.Select(Uri.EscapeDataString);
            return SettingsService.Endpoint + "/" + string.Join("/", segments);
        }
    }
}
