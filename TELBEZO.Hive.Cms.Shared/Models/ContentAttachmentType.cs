namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Whether a content attachment is an uploaded file or a link to a path or address.</summary>
    public enum ContentAttachmentType
    {
        Attachment,
        Link
    }
}
