namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>What the current user may do.</summary>
    public class UserPermissions
    {
    }
}
