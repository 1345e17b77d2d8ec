namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A file attached to a piece of content.</summary>
    public class ContentAttachment
    {
        public System.Guid AttachmentId { get; set; }
        public System.Guid ContentId { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
    }
}
