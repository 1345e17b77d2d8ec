namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A file attached to a piece of content.</summary>
    public class ContentAttachment
    {
    }
}
