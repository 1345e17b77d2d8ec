namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Settings of the current user, stored on the server as JSON.</summary>
    public class UserSettings
    {
        /// <summary>The content the user opened last.</summary>
        public Content MostRecentlyOpened { get; set; }

        /// <summary>Whether the user allows usage data to be collected.</summary>
        public bool EnableAnalyticsCollection { get; set; } = true;

        /// <summary>Whether AutoCAD commands run for the user are logged (only with analytics collection on).</summary>
        public bool LogRunAutoCADCommands { get; set; }

        /// <summary>Whether the user logs in for the first time (the welcome is then shown and the flag cleared).</summary>
        public bool IsFirstLogin { get; set; }
    }
}
