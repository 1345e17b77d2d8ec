namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Whom a library permission is granted to.</summary>
    public enum PermissionResourceType
    {
        User,
        Organization
    }
}
