using System;
using System.IO;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.UI.Shared
{
    /// <summary>
    /// The settings of the user, kept in %APPDATA%\TELBEZO\HIVE CMS\UserProperties.json.
    /// </summary>
    public static class ConfigurationManager
    {
        public static string UserPropertiesFilePath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "HIVE CMS", "UserProperties.json");

        private static UserProperties _userProperties;

        /// <summary>
        /// The user's settings, read from the file the first time (new ones when there is no file).
        /// </summary>
        public static UserProperties UserProperties
        {
            get
            {
                if (_userProperties == null)
                {
                    _userProperties = File.Exists(UserPropertiesFilePath)
                        ? JsonConvert.DeserializeObject<UserProperties>(File.ReadAllText(UserPropertiesFilePath)) ?? new UserProperties()
                        : new UserProperties();
                }

                return _userProperties;
            }
        }

        public static void SaveUserProperties()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(UserPropertiesFilePath));
            File.WriteAllText(UserPropertiesFilePath, JsonConvert.SerializeObject(UserProperties, Formatting.Indented));
        }
    }

    public class UserProperties
    {
        /// <summary>
        /// The id of the design application the user last picked.
        /// </summary>
        public string DesignApplicationId { get; set; }
    }
}
