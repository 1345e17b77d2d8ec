using System;
using System.IO;

namespace TELBEZO.Revit.FamilyPreviewGeneratorUI
{
    /// <summary>
    /// The settings of the family preview generator (JSON, as the Revit add-in reads them), kept per user in
    /// %AppData%\TELBEZO\FamilyPreviewGenerator\settings.json.
    /// </summary>
    public static class PreviewGeneratorSettingsStore
    {
        public static string SettingsFilePath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "FamilyPreviewGenerator", "settings.json");

        /// <summary>
        /// The stored settings, or null when there are none.
        /// </summary>
        public static string Load() => File.Exists(SettingsFilePath) ? File.ReadAllText(SettingsFilePath) : null;

        public static void Save(string settingsJson)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
            File.WriteAllText(SettingsFilePath, settingsJson ?? string.Empty);
        }
    }
}
