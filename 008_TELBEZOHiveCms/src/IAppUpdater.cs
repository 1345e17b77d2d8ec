using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Version checks and update against the app's update source.
    /// </summary>
    public interface IAppUpdater
    {
        /// <summary>
        /// Separate from the update check: an old version may still be supported.
        /// </summary>
        Task<bool> IsSupportedVersionAsync();
        Task<bool> IsUpdateAvailableAsync();
        Task UpdateAsync();
    }
}
