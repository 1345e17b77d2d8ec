/*
 * Stores the sync settings as an XML file: Save writes the whole object, creating the file's
 * folder when needed, and Load reads it back into a new instance. Both use one serializer shared
 * by the class. GetDefaultFileName gives the usual path, but Save and Load accept any path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Reads and writes the sync settings as XML, by default in the program data folder.
    /// </summary>
    public class ActiveDirectorySyncSettingsDALFile
    {
        /// <summary>
        /// Built once, with the class, and reused by every Save and Load.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ActiveDirectorySyncSettings));

        public static string GetDefaultFileName()
        {
            return System.IO.Path.Combine(Common.GetProgramDataFolder(), "ADSyncSettings.xml");
        }

        public static void Save(ActiveDirectorySyncSettings settings, string fileName)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Lets the first save to a new folder succeed, such as the program data folder.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(fileName)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
            }

            // FileMode.Create empties an existing file, so a shorter document leaves no old XML
            // behind.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Serializer.Serialize(stream, settings);
            }
        }

        /// <summary>
        /// A missing file is not an error: settings with the default values are returned instead.
        /// </summary>
        public static ActiveDirectorySyncSettings Load(string fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (!System.IO.File.Exists(fileName))
            {
                return new ActiveDirectorySyncSettings();
            }

            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // A file that is not valid settings XML makes Deserialize throw
                // InvalidOperationException, which reaches the caller.
                return (ActiveDirectorySyncSettings)Serializer.Deserialize(stream);
            }
        }
    }
}
