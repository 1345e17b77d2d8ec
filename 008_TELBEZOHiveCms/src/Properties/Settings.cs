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
        /// The sign-in (accounts) server's base address; it points at this machine.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("http://127.0.0.1:5316/")]
        public string AUTHENTICATION_SERVER_ADDRESS => (string)this[nameof(AUTHENTICATION_SERVER_ADDRESS)];

        /// <summary>
        /// The support centre's ticket address, to which the ticket's fields are appended as a query.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("https://supportcenter.example/submitfeedback.aspx?")]
        public string SUPPORT_CENTER_ADDRESS => (string)this[nameof(SUPPORT_CENTER_ADDRESS)];

        /// <summary>
        /// The user's own preferences (user.config), which the settings dialog edits and saves.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool IsFirstRun
        {
            get => (bool)this[nameof(IsFirstRun)];
            set => this[nameof(IsFirstRun)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool DisplayRevitFamilyTypeSelectorDialog
        {
            get => (bool)this[nameof(DisplayRevitFamilyTypeSelectorDialog)];
            set => this[nameof(DisplayRevitFamilyTypeSelectorDialog)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool DisplayViewSelectorWhenLoadingSheets
        {
            get => (bool)this[nameof(DisplayViewSelectorWhenLoadingSheets)];
            set => this[nameof(DisplayViewSelectorWhenLoadingSheets)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Daily")]
        public TELBEZO.Hive.Cms.Shared.Models.LogFrequency LogFrequency
        {
            get => (TELBEZO.Hive.Cms.Shared.Models.LogFrequency)this[nameof(LogFrequency)];
            set => this[nameof(LogFrequency)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("50")]
        public int ItemsToDisplayPerPage
        {
            get => (int)this[nameof(ItemsToDisplayPerPage)];
            set => this[nameof(ItemsToDisplayPerPage)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool EnlargePreviewImageOnMouseHover
        {
            get => (bool)this[nameof(EnlargePreviewImageOnMouseHover)];
            set => this[nameof(EnlargePreviewImageOnMouseHover)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("200")]
        public int PreviewImageSizeInPercentageOnMouseHover
        {
            get => (int)this[nameof(PreviewImageSizeInPercentageOnMouseHover)];
            set => this[nameof(PreviewImageSizeInPercentageOnMouseHover)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool NotifyUpdateIsAvailableOnLogin
        {
            get => (bool)this[nameof(NotifyUpdateIsAvailableOnLogin)];
            set => this[nameof(NotifyUpdateIsAvailableOnLogin)] = value;
        }
    }
}
