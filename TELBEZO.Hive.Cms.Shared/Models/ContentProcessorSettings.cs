namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Settings of the server's content processor for an organization.</summary>
    public class ContentProcessorSettings
    {
    }
}
