/*
 * Adds three user-scoped string settings to the program's settings class; each property reads and
 * writes the settings indexer under its own name, so each value is kept per user and starts as an
 * empty string.
 */
namespace TELBEZO.Hive.Cms.Properties
{
    /// <summary>
    /// The user's last AutoCAD command macro: its name, description and command
    /// string, as the macro screen keeps them.
    /// </summary>
    internal sealed partial class Settings
    {
        /// <summary>
        /// The empty default means a user who never saved a macro reads empty text, not null.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string CommandMacroName
        {
            get => (string)this[nameof(CommandMacroName)];
            set => this[nameof(CommandMacroName)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string CommandMacroDescription
        {
            get => (string)this[nameof(CommandMacroDescription)];
            set => this[nameof(CommandMacroDescription)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string CommandMacroCommandString
        {
            get => (string)this[nameof(CommandMacroCommandString)];
            set => this[nameof(CommandMacroCommandString)] = value;
        }
    }
}
