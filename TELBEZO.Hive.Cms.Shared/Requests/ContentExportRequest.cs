namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Exports pieces of content.</summary>
    public class ContentExportRequest
    {
    }
}
