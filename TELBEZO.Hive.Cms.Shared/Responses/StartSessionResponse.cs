namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>What the server returns when a session starts: what it knows of the signed-in user.</summary>
    public class StartSessionResponse
    {
        /// <summary>The permissions granted to the user.</summary>
        public TELBEZO.Hive.Cms.Shared.Models.UserPermissions Permissions { get; set; }

        /// <summary>Whether the user is a CMS admin.</summary>
        public bool IsCmsAdmin { get; set; }

        /// <summary>Whether the user is a library manager.</summary>
        public bool IsLibraryManager { get; set; }

        /// <summary>The user's settings (those saved with SaveSettings).</summary>
        public TELBEZO.Hive.Cms.Shared.Models.UserSettings Settings { get; set; }
    }
}
