using System.Collections.Generic;
using System.Collections.ObjectModel;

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
        }
        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="range">The range.</param>
        public void RemoveRange(IEnumerable<T> range)
        {
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Clears and reset the collections with the specified new items.
        /// </summary>
        /// <param name="range">The range.</param>
        public void Reset(IEnumerable<T> range)
        {
        }

		public void Replace(T itemToReplace, T itemToReplaceWith)
        {
        }

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IObservableRangeCollection reference. A call on the class itself resolves to
        /// ObservableCollection.Move instead.
        /// </summary>
        void IObservableRangeCollection<T>.Move(int oldIndex, int newIndex)
        {
        }
        #endregion
    }
}
