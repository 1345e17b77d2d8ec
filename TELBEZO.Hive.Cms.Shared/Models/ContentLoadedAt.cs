namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Where and when a piece of content was loaded into a model.</summary>
    public class ContentLoadedAt
    {
    }
}
