namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    /// <summary>
    /// A design application that the user can pick to work in: how it is shown, and whether HIVE CMS supports it.
    /// </summary>
    public class DesignApplication
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public bool Supported { get; set; }

        public DesignApplicationData Data { get; set; }

        public override string ToString() => DisplayName;
    }
}
