using System;
using System.IO;
using Newtonsoft.Json;

namespace TELBEZO.PAL.CommonSettings
{
    /// <summary>
    /// The PAL service settings, kept as JSON in the user's application-data folder
    /// (TELBEZO\PAL\ServiceSettings.json; under Mono ~/.config, or $XDG_CONFIG_HOME). The poster configuration window
    /// edits them; the crash monitor and the Revit add-in read them through CurrentSettings.
    /// </summary>
    public class ServiceSettings
    {
        public const string COMPANY_ID_BEHIND_FIREWALL = "00000000-0000-0000-0000-000000000000";
        public const string QUEUE_FOLDER = "TELBEZO\\PAL\\Queue";
        public const string CLOUD_QUEUE_FOLDER = "Cloud";
        public const string CLOUD_SERVER_HOST_WINDOWS_SVC = "CloudServerHost";
        public const string LEGACY_HOST_WINDOWS_SVC = "LegacyHost";
        public const string KPI_SERVICE_HOST_WINDOWS_SVC = "KpiServiceHost";
        public const string LOCAL_POSTING_HOST_WINDOWS_SVC = "LocalPostingHost";

        /// <summary>
        /// Loads the stored settings; the defaults stand where nothing is stored.
        /// </summary>
        public ServiceSettings()
        {
            if (File.Exists(FilePath))
            {
                JsonConvert.PopulateObject(File.ReadAllText(FilePath), this);
            }
        }

        public static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "PAL", "ServiceSettings.json");

        /// <summary>
        /// The server posted to: "(local)" (or none) for the local service, else the cloud server's URL.
        /// </summary>
        public string DatabaseServer { get; set; }

        public string QueueDirectory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "PAL", "Queue");

        public string LogDirectory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "PAL", "Logs");

        public int DaysToKeepFiles { get; set; } = 31;

        public bool LogWarningsPre2018 { get; set; }

        /// <summary>
        /// The organisation's id in the cloud service.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The function key sent to the cloud service's functions.
        /// </summary>
        public string ServerFunctionKey { get; set; }

        public string OrganizationLocationKey { get; set; }

        public HiveSettingsPlus.PerformanceLevel PerformanceLevel { get; set; }

        public string LocalServiceVer { get; set; } = "1";

        [JsonIgnore]
        public CurrentServiceSettings CurrentSettings => new CurrentServiceSettings(this);

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// The folder a setting names, with its environment variables expanded.
        /// </summary>
        public string GetActualFolder(string path)
        {
            return string.IsNullOrWhiteSpace(path) ? path : Path.GetFullPath(Environment.ExpandEnvironmentVariables(path));
        }
    }

    /// <summary>
    /// The settings as the posting side reads them.
    /// </summary>
    public class CurrentServiceSettings
    {
        private readonly ServiceSettings _settings;

        internal CurrentServiceSettings(ServiceSettings settings)
        {
            _settings = settings;
        }

        private bool IsLocal => _settings.DatabaseServer == null || _settings.DatabaseServer == "(local)";

        public string QueuePath => _settings.QueueDirectory;

        public string LoggingPath => _settings.LogDirectory;

        public string HostName => _settings.DatabaseServer;

        public string LocalServiceVer => _settings.LocalServiceVer;

        public string CloudServiceURL => IsLocal ? null : _settings.DatabaseServer;

        public string PostMode => IsLocal ? "MODE LOCAL" : "MODE CLOUD";

        public int DeleteLogFilesOlderThanDays => _settings.DaysToKeepFiles;
    }

    public static class HiveSettingsPlus
    {
        public enum PerformanceLevel
        {
            BASIC,
            VERBOSE
        }
    }

    /// <summary>
    /// The function keys of the cloud service's functions: the organisation's key from the settings.
    /// </summary>
    public static class Class1
    {
        public static string TrackUsageProd => new ServiceSettings().ServerFunctionKey;

        public static string SettingsProd => new ServiceSettings().ServerFunctionKey;
    }
}
