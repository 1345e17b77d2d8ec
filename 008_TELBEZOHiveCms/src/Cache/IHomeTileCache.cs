using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// The tiles of the home screen, in the order the server sends them; moving a tile keeps its
    /// Order in step with its position.
    /// </summary>
    public interface IHomeTileCache : ICache<HomeTile>
    {
    }
}
