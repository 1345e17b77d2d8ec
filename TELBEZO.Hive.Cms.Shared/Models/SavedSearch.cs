namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A search saved under a name.</summary>
    public class SavedSearch
    {
        public string Name { get; set; }
    }
}
