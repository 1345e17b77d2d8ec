using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// Tags as an observable list reloaded from the server: the user's own tags (MyTagCache) or
    /// the tags of an organization (OrganizationTagCache).
    /// </summary>
    public interface ITagCache : ICache<MyTag>
    {
    }
}
