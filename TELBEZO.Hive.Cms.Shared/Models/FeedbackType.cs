namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The kind of a feedback or support request.</summary>
    public enum FeedbackType
    {
        Bug,
        Issue,
        Feedback,
        BIM360Issue
    }
}
