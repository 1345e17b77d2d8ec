namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Application settings the server sends when a session starts.</summary>
    public class AppSettings
    {
    }
}
