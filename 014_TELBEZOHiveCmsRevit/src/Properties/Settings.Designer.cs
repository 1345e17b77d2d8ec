namespace TELBEZO.Hive.Cms.Revit.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DO_NOT_ADD_ANY_MORE_SETTINGS_HERE_USE_UserSettings_Class {
            get {
                return ((string)(this["DO_NOT_ADD_ANY_MORE_SETTINGS_HERE_USE_UserSettings_Class"]));
            }
            set {
                this["DO_NOT_ADD_ANY_MORE_SETTINGS_HERE_USE_UserSettings_Class"] = value;
            }
        }
    }
}
