// The event log window's settings (EventLogViewModel): which of its columns show, one user setting for each
// property of EventLogItem ("<Property>IsColumnVisible"), and the stored "<Property>IsColumnVisible=<true|false>"
// entries that set them when the window opens.
namespace TELBEZO.Hive.Cms.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Its default is the XML of an empty string array, so with no stored entries the getter
        /// yields an empty array rather than null.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public string[] EventLogViewModelVisibilityColumnGenerics
        {
            get => (string[])this[nameof(EventLogViewModelVisibilityColumnGenerics)];
            set => this[nameof(EventLogViewModelVisibilityColumnGenerics)] = value;
        }

        /// <summary>
        /// Every column flag below defaults to True, so on a first run, or for a user with no
        /// stored value, every column shows.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool TypeIsColumnVisible { get => (bool)this[nameof(TypeIsColumnVisible)]; set => this[nameof(TypeIsColumnVisible)] = value; }

        /// <summary>
        /// Each flag's indexer key is its own property name through nameof, and the settings class
        /// finds a setting by that name; renaming the property changes the key, so a value saved
        /// under the old name is no longer read.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool TimeIsColumnVisible { get => (bool)this[nameof(TimeIsColumnVisible)]; set => this[nameof(TimeIsColumnVisible)] = value; }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool MessageIsColumnVisible { get => (bool)this[nameof(MessageIsColumnVisible)]; set => this[nameof(MessageIsColumnVisible)] = value; }

        /// <summary>
        /// Being user-scoped, each Windows user of the machine keeps separate column choices.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool SourceIsColumnVisible { get => (bool)this[nameof(SourceIsColumnVisible)]; set => this[nameof(SourceIsColumnVisible)] = value; }

        /// <summary>
        /// The getter unboxes the indexer's object to bool, which both the "True" default and any
        /// stored value satisfy.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool DetailsIsColumnVisible { get => (bool)this[nameof(DetailsIsColumnVisible)]; set => this[nameof(DetailsIsColumnVisible)] = value; }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool UserIsColumnVisible { get => (bool)this[nameof(UserIsColumnVisible)]; set => this[nameof(UserIsColumnVisible)] = value; }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool ComputerIsColumnVisible { get => (bool)this[nameof(ComputerIsColumnVisible)]; set => this[nameof(ComputerIsColumnVisible)] = value; }

        /// <summary>
        /// As with any user-scoped setting, changes to these flags outlast the session only once
        /// the settings are saved.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool KeywordsIsColumnVisible { get => (bool)this[nameof(KeywordsIsColumnVisible)]; set => this[nameof(KeywordsIsColumnVisible)] = value; }
    }
}
