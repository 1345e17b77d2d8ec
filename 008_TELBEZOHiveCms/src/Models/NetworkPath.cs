// Where a content's network path is available, as the content details' network menu offers it.
namespace TELBEZO.Hive.Cms.Models
{
    public enum NetworkPath
    {
        AllUsersAvailable,
        Available
    }
}
