namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A file sent with feedback, its content encoded as Base64.</summary>
    public class FeedbackAttachment
    {
        public string Name { get; set; }
        public string Base64EncodedContent { get; set; }
    }
}
