using TELBEZO.Hive.Cms.Shared.Exceptions;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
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

        /// <summary>
        /// True while the cache is reloading its items; a derived cache sets it around its refresh.
        /// </summary>
        public bool IsLoading { get; protected set; }

        #region Protected Methods

        /// <summary>
        /// The list under the collection. Changing it raises no notification of its own, so a
        /// caller that changes it calls InvokeCollectionChanged afterwards.
        /// </summary>
        protected IList<T> Collection => Items;

        /// <summary>
        /// Replaces every item with the given ones and raises one Reset notification. A null
        /// range leaves the items as they are, like the caches that skip a null server reply.
        /// </summary>
        protected void RefreshRange(IEnumerable<T> range)
        {
            if (range == null)
            {
                return;
            }

            CheckReentrancy();

            // The range is copied first, so a range that reads this cache still sees the old items.
            var newItems = new List<T>(range);
            Items.Clear();
            foreach (var item in newItems)
            {
                Items.Add(item);
            }

            InvokeCollectionChanged();
        }

        /// <summary>
        /// Tells listeners that the list changed as a whole: Count, the indexer and a Reset.
        /// </summary>
        protected void InvokeCollectionChanged()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion Protected Methods
    }
}
