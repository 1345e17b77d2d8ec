using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// An observable list that also reloads its items from the server.
    /// </summary>
    public interface ICache<T> : IObservableRangeCollection<T>
    {
        Task RefreshAsync();

        /// <summary>
        /// True while the cache is reloading its items.
        /// </summary>
        bool IsLoading { get; }
    }
}
