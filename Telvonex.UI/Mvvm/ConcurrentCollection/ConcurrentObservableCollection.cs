using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    /// <summary>
    /// The items are kept in a list under a lock; every change is made and raises CollectionChanged (and
    /// Count/Item[] PropertyChanged) on the UI thread, before the changing call returns, unless the UI thread is held
    /// waiting while the change is asked for (see Change). Several items in one change are reported as one Reset.
    /// </summary>
    public class ConcurrentObservableCollection<T> : IConcurrentObservableCollection<T>, IList
    {
        private readonly List<T> items;

        private readonly IDispatcherService dispatcherService;

        private bool resetOwed;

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
                this.Change(() =>
                {
                    var old = this.items[index];
                    this.items[index] = value;
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index);
                });
            }
        }

        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        public virtual void Add(T item)
        {
            this.Change(() =>
            {
                var index = this.items.Count;
                this.items.Add(item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            });
        }

        public virtual void AddRange(IEnumerable<T> items)
        {
            this.InsertRange(-1, items);
        }

        public void Insert(int index, T item)
        {
            this.Change(() =>
            {
                this.items.Insert(index, item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            });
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

            this.Change(() =>
            {
                this.items.InsertRange(index < 0 ? this.items.Count : index, added);
                return Reset();
            });
        }

        public virtual bool Remove(T item)
        {
            var removed = false;
            this.Change(() =>
            {
                var index = this.items.IndexOf(item);

                if (index < 0)
                {
                    return null;
                }

                this.items.RemoveAt(index);
                removed = true;
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            });
            return removed;
        }

        public void RemoveAt(int index)
        {
            this.Change(() =>
            {
                var item = this.items[index];
                this.items.RemoveAt(index);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            });
        }

        public void RemoveRange(int index, int count)
        {
            this.Change(() =>
            {
                this.items.RemoveRange(index, count);
                return Reset();
            });
        }

        public int RemoveAll(Predicate<T> match)
        {
            var removed = 0;
            this.Change(() =>
            {
                removed = this.items.RemoveAll(match);
                return removed > 0 ? Reset() : null;
            });
            return removed;
        }

        public virtual void Clear()
        {
            this.Change(() =>
            {
                this.items.Clear();
                return Reset();
            });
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
            this.Change(() =>
            {
                this.items.Clear();
                this.items.AddRange(replacement);
                return Reset();
            });
        }

        public void Move(int oldIndex, int newIndex)
        {
            this.Change(() =>
            {
                var item = this.items[oldIndex];
                this.items.RemoveAt(oldIndex);
                this.items.Insert(newIndex, item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
            });
        }

        public void Sort(Comparison<T> comparison)
        {
            this.Change(() =>
            {
                this.items.Sort(comparison);
                return Reset();
            });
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
            this.Change(Reset);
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

        void ICollection.CopyTo(Array array, int index) => this.ToArray().CopyTo(array, index);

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

        private static NotifyCollectionChangedEventArgs Reset()
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        }

        /// <summary>
        /// Every change is made and reported here: on the UI thread (the given dispatcher's, else the one
        /// DispatcherService.Initialize took; with neither, the calling thread), under the write lock of SyncLock
        /// that callers' Read/Write blocks take, so a view reads the list as each report says. Another thread
        /// waits until the UI thread has made its change (a failure is thrown back to it) and meanwhile lends
        /// the UI thread its own hold on SyncLock (a caller's Write block), so neither waits for the other. When the
        /// UI thread has not begun the change and is itself waiting (in a caller's code, for a lock the other thread
        /// holds around its change, as add devices' list does), the other thread makes the change itself, so what it
        /// reads next holds it, and the UI thread reports it as a Reset in its next report.
        /// Reading members take SyncRoot only, which is never held while anyone waits.
        /// </summary>
        private void Change(Func<NotifyCollectionChangedEventArgs> change)
        {
            var dispatcher = this.dispatcherService?.CurrentDispatcher ?? DispatcherService.UIDispatcher;
            var reportLater = false;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                Exception failure = null;
                var done = new ManualResetEventSlim();
                var taken = 0;
                var hold = this.SyncLock.ReleaseLock();
                try
                {
                    // Queued and waited for as Dispatcher.Invoke does (Mono's WindowsBase never returns from that);
                    // a dispatcher that has shut down runs nothing, and then nothing is waited for.
                    var operation = dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        try
                        {
                            this.Change(Interlocked.Exchange(ref taken, 1) == 0 ? change : () => null);
                        }
                        catch (Exception e)
                        {
                            failure = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    }));
                    operation.Aborted += (sender, e) => done.Set();
                    // Looked at every 50 ms: a UI thread that has not begun the change and waits leaves it to this thread.
                    while (operation.Status != DispatcherOperationStatus.Aborted && !done.Wait(50))
                    {
                        if ((dispatcher.Thread.ThreadState & ThreadState.WaitSleepJoin) != 0 && Interlocked.Exchange(ref taken, 1) == 0)
                        {
                            reportLater = true;
                            break;
                        }
                    }
                }
                finally
                {
                    this.SyncLock.RestoreLock(ref hold);
                }

                if (failure != null)
                {
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }

                if (!reportLater)
                {
                    return;
                }
            }

            this.SyncLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                NotifyCollectionChangedEventArgs e;
                lock (this.SyncRoot)
                {
                    e = change();
                }

                if (reportLater)
                {
                    this.resetOwed = true;
                    return;
                }

                if (this.resetOwed)
                {
                    this.resetOwed = false;
                    e = Reset();
                }

                if (e != null)
                {
                    this.OnCollectionChanged(e);
                }
            }
            finally
            {
                this.SyncLock.ReleaseWriterLock();
            }
        }
    }
}
