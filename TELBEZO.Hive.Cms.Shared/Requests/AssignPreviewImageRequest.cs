namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Makes an image the preview of a piece of content.</summary>
    public class AssignPreviewImageRequest
    {
    }
}
