using TELBEZO.Hive.Cms.Shared.Exceptions;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// Base for server-backed lists; derived caches replace their items through RefreshRange and
    /// must handle their own refresh errors, using ExceptionHandler.
    /// </summary>
    public abstract class CacheBase<T> : ObservableRangeCollection<T>, ICache<T>
    {
        #region Fields
        protected readonly IExceptionHandler ExceptionHandler;

        #endregion  Fields

        #region Constructor
        protected CacheBase(IExceptionHandler exceptionHandler)
        {
            ExceptionHandler = exceptionHandler;
        }
        #endregion Constructor

        public abstract Task RefreshAsync();
    }
}
