namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A user's rating and comment on a piece of content.</summary>
    public class ContentReview
    {
    }
}
