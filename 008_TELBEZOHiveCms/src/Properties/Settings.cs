namespace TELBEZO.Hive.Cms.Properties
{
    /// <summary>
    /// The program's settings (App.config, section applicationSettings), in the form the settings
    /// designer writes: each value has a default that App.config may override.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// The installed program's version, "major.minor.build".
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("21.0.0")]
        public string HIVE_CMS_VERSION => (string)this[nameof(HIVE_CMS_VERSION)];

        /// <summary>
        /// The CMS server's base address; it points at this machine.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("http://127.0.0.1:5380/")]
        public string HIVE_CMS_SERVER_ADDRESS => (string)this[nameof(HIVE_CMS_SERVER_ADDRESS)];

        /// <summary>
        /// The support centre's ticket address, to which the ticket's fields are appended as a query.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("https://supportcenter.example/submitfeedback.aspx?")]
        public string SUPPORT_CENTER_ADDRESS => (string)this[nameof(SUPPORT_CENTER_ADDRESS)];
    }
}
