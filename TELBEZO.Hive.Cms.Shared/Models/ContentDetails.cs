namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A piece of content with its properties, tags and components, as the details route returns it.</summary>
    public class ContentDetails
    {
    }
}
