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

        System.Version InstalledVersionNumber { get; }

        /// <summary>
        /// The update source's latest version, once CheckNetworkUpdates has reached it.
        /// </summary>
        System.Version UpdateVersionNumber { get; }

        /// <summary>
        /// True when the update source answers; reads its latest version.
        /// </summary>
        bool CheckNetworkUpdates();

        UpdateType VersionCheck();

        void PrepareForUpdate(bool mandatory);

        Task InstallLatestVersion();
    }

    /// <summary>
    /// What the update source offers: nothing newer, a newer version, or one this version must take.
    /// </summary>
    public enum UpdateType
    {
        None,
        /// <summary>The same as None, under the name the start reads.</summary>
        NoUpdate = None,
        Optional,
        Mandatory
    }
}
