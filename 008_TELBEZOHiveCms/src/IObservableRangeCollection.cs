/*
 * A collection that adds, removes or resets many items in one call and moves an item by index. It
 * raises CollectionChanged so that bound views can follow.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace TELBEZO.Hive.Cms
{
    public interface IObservableRangeCollection<T> : ICollection<T>
    {
        void AddRange(IEnumerable<T> range);

        void RemoveRange(IEnumerable<T> range);

        void Reset(IEnumerable<T> range);

        void Move(int oldIndex, int newIndex);

        event NotifyCollectionChangedEventHandler CollectionChanged;
        T this[int index] { get; set; }
    }
}
