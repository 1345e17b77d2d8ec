namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The addresses of the CMS services, sent when a session starts.</summary>
    public class HiveCmsUris
    {
    }
}
