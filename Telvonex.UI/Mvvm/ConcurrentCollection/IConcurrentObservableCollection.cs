using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    /// <summary>
    /// A list views bind to that any thread may change: changes are made under a lock and
    /// reported on the UI thread.
    /// </summary>
    public interface IConcurrentObservableCollection<T> : IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        new int Count { get; }

        new T this[int index] { get; set; }

        new void Add(T item);

        /// <summary>
        /// For callers that change several items as one step (Read/Write extensions of the client).
        /// </summary>
        System.Threading.ReaderWriterLock SyncLock { get; }

        void AddRange(IEnumerable<T> items);

        void InsertRange(int index, IEnumerable<T> items);

        void RemoveRange(int index, int count);

        int RemoveAll(Predicate<T> match);

        /// <summary>
        /// Replaces the whole content in one change.
        /// </summary>
        void Replace(IEnumerable<T> items);

        /// <summary>
        /// Puts newItem in oldItem's place; nothing changes when oldItem is not held.
        /// </summary>
        void Replace(T oldItem, T newItem);

        void Move(int oldIndex, int newIndex);

        void Sort(Comparison<T> comparison);

        void ForEach(Action<T> action);

        T[] ToArray();

        /// <summary>
        /// Tells the views to read the whole list again.
        /// </summary>
        void Refresh();
    }
}
