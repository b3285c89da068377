using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    /// <summary>
    /// The items are kept in a list under a lock; every change raises CollectionChanged (and
    /// Count/Item[] PropertyChanged) through the dispatcher when one is given, else on the
    /// changing thread. Several items in one change are reported as one Reset.
    /// </summary>
    public class ConcurrentObservableCollection<T> : IConcurrentObservableCollection<T>, IList
    {
        private readonly List<T> items;

        private readonly IDispatcherService dispatcherService;

        public ConcurrentObservableCollection()
            : this(Enumerable.Empty<T>())
        {
        }

        public ConcurrentObservableCollection(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        public ConcurrentObservableCollection(IDispatcherService dispatcherService)
            : this()
        {
            this.dispatcherService = dispatcherService;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Whether changes may be gathered before they are raised. This collection raises every change as it
        /// happens, so callers that switch batching off (false) get what they ask for either way.
        /// </summary>
        public bool IsBatched { get; set; }

        /// <summary>
        /// For derived collections that change several items under one lock (Items directly, then raising the change).
        /// </summary>
        public System.Threading.ReaderWriterLock SyncLock { get; } = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// The items themselves, for derived collections; changing them raises no change event.
        /// </summary>
        protected IList<T> Items => this.items;

        public int Count
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this.items.Count;
                }
            }
        }

        public bool IsReadOnly => false;

        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => true;

        public T this[int index]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this.items[index];
                }
            }

            set
            {
                T old;
                lock (this.SyncRoot)
                {
                    old = this.items[index];
                    this.items[index] = value;
                }

                this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
            }
        }

        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        public virtual void Add(T item)
        {
            int index;
            lock (this.SyncRoot)
            {
                index = this.items.Count;
                this.items.Add(item);
            }

            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public virtual void AddRange(IEnumerable<T> items)
        {
            this.InsertRange(-1, items);
        }

        public void Insert(int index, T item)
        {
            lock (this.SyncRoot)
            {
                this.items.Insert(index, item);
            }

            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// Index -1 appends.
        /// </summary>
        public void InsertRange(int index, IEnumerable<T> items)
        {
            var added = items.ToList();

            if (added.Count == 0)
            {
                return;
            }

            lock (this.SyncRoot)
            {
                this.items.InsertRange(index < 0 ? this.items.Count : index, added);
            }

            this.RaiseReset();
        }

        public virtual bool Remove(T item)
        {
            int index;
            lock (this.SyncRoot)
            {
                index = this.items.IndexOf(item);

                if (index < 0)
                {
                    return false;
                }

                this.items.RemoveAt(index);
            }

            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public void RemoveAt(int index)
        {
            T item;
            lock (this.SyncRoot)
            {
                item = this.items[index];
                this.items.RemoveAt(index);
            }

            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public void RemoveRange(int index, int count)
        {
            lock (this.SyncRoot)
            {
                this.items.RemoveRange(index, count);
            }

            this.RaiseReset();
        }

        public int RemoveAll(Predicate<T> match)
        {
            int removed;
            lock (this.SyncRoot)
            {
                removed = this.items.RemoveAll(match);
            }

            if (removed > 0)
            {
                this.RaiseReset();
            }

            return removed;
        }

        public virtual void Clear()
        {
            lock (this.SyncRoot)
            {
                this.items.Clear();
            }

            this.RaiseReset();
        }

        public void Replace(T oldItem, T newItem)
        {
            int index;
            lock (this.SyncRoot)
            {
                index = this.items.IndexOf(oldItem);
            }

            if (index >= 0)
            {
                this[index] = newItem;
            }
        }

        public void Replace(IEnumerable<T> items)
        {
            var replacement = items.ToList();
            lock (this.SyncRoot)
            {
                this.items.Clear();
                this.items.AddRange(replacement);
            }

            this.RaiseReset();
        }

        public void Move(int oldIndex, int newIndex)
        {
            T item;
            lock (this.SyncRoot)
            {
                item = this.items[oldIndex];
                this.items.RemoveAt(oldIndex);
                this.items.Insert(newIndex, item);
            }

            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        public void Sort(Comparison<T> comparison)
        {
            lock (this.SyncRoot)
            {
                this.items.Sort(comparison);
            }

            this.RaiseReset();
        }

        public void ForEach(Action<T> action)
        {
            foreach (var item in this.ToArray())
            {
                action(item);
            }
        }

        /// <summary>
        /// The first item matching, or default, looked up under the lock.
        /// </summary>
        public T FirstOrDefault(Func<T, bool> predicate)
        {
            lock (this.SyncRoot)
            {
                foreach (var item in this.items)
                {
                    if (predicate(item))
                    {
                        return item;
                    }
                }

                return default(T);
            }
        }

        /// <summary>
        /// A copy of the items, taken under the lock.
        /// </summary>
        public List<T> ToList()
        {
            lock (this.SyncRoot)
            {
                return new List<T>(this.items);
            }
        }

        /// <summary>
        /// The matching items, copied under the lock.
        /// </summary>
        public IEnumerable<T> Where(Func<T, bool> predicate)
        {
            lock (this.SyncRoot)
            {
                return this.items.Where(predicate).ToList();
            }
        }

        public bool Contains(T item)
        {
            lock (this.SyncRoot)
            {
                return this.items.Contains(item);
            }
        }

        public int IndexOf(T item)
        {
            lock (this.SyncRoot)
            {
                return this.items.IndexOf(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (this.SyncRoot)
            {
                this.items.CopyTo(array, arrayIndex);
            }
        }

        public T[] ToArray()
        {
            lock (this.SyncRoot)
            {
                return this.items.ToArray();
            }
        }

        public void Refresh()
        {
            this.RaiseReset();
        }

        /// <summary>
        /// Enumerates a snapshot, so other threads may change the list meanwhile.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)this.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        int IList.Add(object value)
        {
            this.Add((T)value);
            return this.Count - 1;
        }

        bool IList.Contains(object value) => value is T item && this.Contains(item);

        int IList.IndexOf(object value) => value is T item ? this.IndexOf(item) : -1;

        void IList.Insert(int index, object value) => this.Insert(index, (T)value);

        void IList.Remove(object value)
        {
            if (value is T item)
            {
                this.Remove(item);
            }
        }

        void ICollection.CopyTo(Array array, int index) => ((ICollection)this.ToArray()).CopyTo(array, index);

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Count)));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        private void RaiseReset()
        {
            this.Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void Raise(NotifyCollectionChangedEventArgs e)
        {
            if (this.dispatcherService == null || this.dispatcherService.CheckAccess())
            {
                this.OnCollectionChanged(e);
            }
            else
            {
                this.dispatcherService.BeginDispatchOnUIThread(() => this.OnCollectionChanged(e));
            }
        }
    }
}
