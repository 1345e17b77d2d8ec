namespace TELBEZO.Account.ActiveDirectory.Properties
{
    /// <summary>
    /// The library's settings (the host program's configuration file can override them).
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The Active Directory domain the control works in (ActiveDirectoryFunctions, the member lists); empty:
        /// the domain of the current user.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string TELBEZOConnectionString
        {
            get { return (string)this[nameof(TELBEZOConnectionString)]; }
        }
    }
}
