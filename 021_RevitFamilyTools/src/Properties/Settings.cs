/*
 * Keeps the tools' per-user settings through ApplicationSettingsBase. Each property reads and
 * writes the base indexer under its own name, so the property name is the stored key. Every caller
 * shares the single Default instance. Unset values fall back to the DefaultSettingValue strings:
 * empty folder and file paths, and false.
 */
namespace RevitFamilyTools.Properties
{
    /// <summary>
    /// The user's settings of the tools: the folders and files last used.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that threads can share it, and this one object is the
        /// one every caller reads and writes.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string FileVersionDetector_ParentFolder
        {
            // The key comes from nameof, so renaming this property changes the key, and a value
            // saved under the old name is no longer read back.
            get { return (string)this[nameof(FileVersionDetector_ParentFolder)]; }
            set { this[nameof(FileVersionDetector_ParentFolder)] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool FileVersionDetector_Recursive
        {
            // The default "False" is converted to the bool false, which the cast then unboxes.
            get { return (bool)this[nameof(FileVersionDetector_Recursive)]; }
            set { this[nameof(FileVersionDetector_Recursive)] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string MergeSharedParameters_ToSharedParams
        {
            get { return (string)this[nameof(MergeSharedParameters_ToSharedParams)]; }
            set { this[nameof(MergeSharedParameters_ToSharedParams)] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string MergeSharedParameters_FromSharedParams
        {
            get { return (string)this[nameof(MergeSharedParameters_FromSharedParams)]; }
            set { this[nameof(MergeSharedParameters_FromSharedParams)] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string MergeSharedParameters_SaveTo
        {
            get { return (string)this[nameof(MergeSharedParameters_SaveTo)]; }
            set { this[nameof(MergeSharedParameters_SaveTo)] = value; }
        }
    }
}
