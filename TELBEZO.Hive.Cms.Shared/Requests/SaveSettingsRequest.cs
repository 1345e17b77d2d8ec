namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Stores the current user's settings.</summary>
    public class SaveSettingsRequest
    {
        public string UserSettingsJson { get; set; }
    }
}
