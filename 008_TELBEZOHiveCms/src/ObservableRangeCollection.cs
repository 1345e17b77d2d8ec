using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace TELBEZO.Hive.Cms
{
	public class ObservableRangeCollection<T> : ObservableCollection<T>, IObservableRangeCollection<T>
    {
        #region ctor
        public ObservableRangeCollection()
            : base()
        {
        }

        /// <summary>
        /// ObservableCollection copies the given items into a new list and raises no change
        /// notifications for them. A null collection throws ArgumentNullException.
        /// </summary>
        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }
        #endregion

        #region public methods (IObservableRangeCollection member)
        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="range">The range.</param>
        public void AddRange(IEnumerable<T> range)
        {
            CheckReentrancy();
            var added = false;
            foreach (var item in range)
            {
                Items.Add(item);
                added = true;
            }

            if (added)
            {
                RaiseReset();
            }
        }
        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="range">The range.</param>
        public void RemoveRange(IEnumerable<T> range)
        {
            CheckReentrancy();
            var removed = false;
            foreach (var item in range.ToList())
            {
                removed |= Items.Remove(item);
            }

            if (removed)
            {
                RaiseReset();
            }
        }

        public void Refresh()
        {
            RaiseReset();
        }

        /// <summary>
        /// Clears and reset the collections with the specified new items.
        /// </summary>
        /// <param name="range">The range.</param>
        public void Reset(IEnumerable<T> range)
        {
            CheckReentrancy();
            var items = range?.ToList() ?? new List<T>();
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }

            RaiseReset();
        }

		public void Replace(T itemToReplace, T itemToReplaceWith)
        {
            var index = IndexOf(itemToReplace);
            if (index >= 0)
            {
                SetItem(index, itemToReplaceWith);
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IObservableRangeCollection reference. A call on the class itself resolves to
        /// ObservableCollection.Move instead.
        /// </summary>
        void IObservableRangeCollection<T>.Move(int oldIndex, int newIndex)
        {
            MoveItem(oldIndex, newIndex);
        }

        /// <summary>
        /// One notification for a whole range: Count, the indexer and a Reset of the collection.
        /// </summary>
        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region paging
        private System.Func<int, int, System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<T>>> _requestPage;

        /// <summary>
        /// How many items RequestData and RequestMoreData ask for at a time.
        /// </summary>
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Replaces the items with the first page that the request (given the page size and the number of items to
        /// skip) answers, and keeps the request for <see cref="RequestMoreData"/>. Returns that page.
        /// </summary>
        public async System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<T>> RequestData(System.Func<int, int, System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<T>>> requestPage)
        {
            _requestPage = requestPage;
            var page = await requestPage(PageSize, 0);
            Reset(page);
            return page;
        }

        /// <summary>
        /// Appends the next page (skipping the items already held) of the last RequestData's request; null when
        /// there was none.
        /// </summary>
        public async System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<T>> RequestMoreData()
        {
            if (_requestPage == null)
                return null;
            var page = await _requestPage(PageSize, Count);
            AddRange(page);
            return page;
        }
        #endregion

        /// <summary>
        /// How many items a user of the list keeps at most (the search bar's recent searches).
        /// </summary>
        public int Capacity { get; set; }
    }
}
