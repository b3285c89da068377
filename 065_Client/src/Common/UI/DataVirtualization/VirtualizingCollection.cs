using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.UI.DataVirtualization
{
    /// <summary>
    /// List whose items are fetched from an <see cref="IItemsProvider{T}"/> a page at a time when first
    /// read. Pages not read for PageTimeout are dropped on the next read, unless a PageCleaning handler
    /// keeps them.
    /// </summary>
    public class VirtualizingCollection<T> : IList<T>, IList
    {
        private readonly Dictionary<int, IList<T>> pages = new Dictionary<int, IList<T>>();

        private readonly Dictionary<int, DateTime> pageTouchTimes = new Dictionary<int, DateTime>();

        private int count = -1;

        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, TimeSpan pageTimeout)
        {
            ItemsProvider = itemsProvider;
            PageSize = pageSize;
            PageTimeout = pageTimeout;
        }

        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize)
            : this(itemsProvider, pageSize, TimeSpan.FromMinutes(10))
        {
        }

        public VirtualizingCollection(IItemsProvider<T> itemsProvider)
            : this(itemsProvider, 100)
        {
        }

        public event EventHandler<PageCleaningEventArgs<T>> PageCleaning;

        public IItemsProvider<T> ItemsProvider { get; }

        public int PageSize { get; }

        public TimeSpan PageTimeout { get; }

        public virtual int Count
        {
            get
            {
                if (count == -1)
                {
                    count = 0;
                    LoadCount();
                }

                return count;
            }

            protected set => count = value;
        }

        public T this[int index]
        {
            get
            {
                var pageIndex = index / PageSize;
                var pageOffset = index % PageSize;

                RequestPage(pageIndex);

                // Prefetch the neighbour page when near its border.
                if (pageOffset > PageSize / 2 && pageIndex < Count / PageSize)
                {
                    RequestPage(pageIndex + 1);
                }

                if (pageOffset < PageSize / 2 && pageIndex > 0)
                {
                    RequestPage(pageIndex - 1);
                }

                CleanUpPages();

                return pages.TryGetValue(pageIndex, out var page) && page != null && pageOffset < page.Count ? page[pageOffset] : default(T);
            }

            set => throw new NotSupportedException();
        }

        object IList.this[int index]
        {
            get => this[index];
            set => throw new NotSupportedException();
        }

        public bool IsReadOnly => true;

        bool IList.IsFixedSize => false;

        object ICollection.SyncRoot => this;

        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// The pages fetched so far, by page index.
        /// </summary>
        public IReadOnlyDictionary<int, IList<T>> GetRealizedPages()
        {
            return pages.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int IndexOf(T item)
        {
            foreach (var page in pages)
            {
                var offset = page.Value?.IndexOf(item) ?? -1;
                if (offset >= 0)
                {
                    return (page.Key * PageSize) + offset;
                }
            }

            return -1;
        }

        int IList.IndexOf(object value) => value is T item ? IndexOf(item) : -1;

        public bool Contains(T item) => IndexOf(item) >= 0;

        bool IList.Contains(object value) => value is T item && Contains(item);

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
            {
                array[arrayIndex++] = item;
            }
        }

        void ICollection.CopyTo(Array array, int index) => CopyTo((T[])array, index);

        public void Add(T item) => throw new NotSupportedException();

        int IList.Add(object value) => throw new NotSupportedException();

        public void Insert(int index, T item) => throw new NotSupportedException();

        void IList.Insert(int index, object value) => throw new NotSupportedException();

        public bool Remove(T item) => throw new NotSupportedException();

        void IList.Remove(object value) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        /// <summary>
        /// Drops the pages not read for PageTimeout, unless a PageCleaning handler keeps them.
        /// </summary>
        public void CleanUpPages()
        {
            var now = DateTime.Now;
            foreach (var key in pageTouchTimes.Keys.ToList())
            {
                if (key == 0 || now - pageTouchTimes[key] <= PageTimeout)
                {
                    continue;
                }

                var args = new PageCleaningEventArgs<T>(key, pages.TryGetValue(key, out var items) ? items ?? new List<T>() : new List<T>());
                PageCleaning?.Invoke(this, args);
                if (args.Handled)
                {
                    pageTouchTimes[key] = now;
                    continue;
                }

                pages.Remove(key);
                pageTouchTimes.Remove(key);
            }
        }

        /// <summary>
        /// Drops every realized page whatever its age (a refresh), unless a PageCleaning handler keeps
        /// it. Page 0, which the timed clean-up always keeps, is dropped too only with cleanLastItem.
        /// </summary>
        public void CleanUpPages(bool cleanLastItem)
        {
            foreach (var key in pageTouchTimes.Keys.ToList())
            {
                if (key == 0 && !cleanLastItem)
                {
                    continue;
                }

                var args = new PageCleaningEventArgs<T>(key, pages.TryGetValue(key, out var items) ? items ?? new List<T>() : new List<T>());
                PageCleaning?.Invoke(this, args);
                if (args.Handled)
                {
                    continue;
                }

                pages.Remove(key);
                pageTouchTimes.Remove(key);
            }
        }

        protected virtual void PopulatePage(int pageIndex, IList<T> page)
        {
            if (pages.ContainsKey(pageIndex))
            {
                pages[pageIndex] = page;
            }
        }

        protected virtual void RequestPage(int pageIndex)
        {
            if (!pages.ContainsKey(pageIndex))
            {
                pages.Add(pageIndex, null);
                pageTouchTimes.Add(pageIndex, DateTime.Now);
                LoadPage(pageIndex);
            }
            else
            {
                pageTouchTimes[pageIndex] = DateTime.Now;
            }
        }

        protected void EmptyCache()
        {
            pages.Clear();
            pageTouchTimes.Clear();
        }

        protected virtual void LoadCount()
        {
            Count = FetchCount();
        }

        protected virtual void LoadPage(int pageIndex)
        {
            PopulatePage(pageIndex, FetchPage(pageIndex));
        }

        protected IList<T> FetchPage(int pageIndex)
        {
            return ItemsProvider.FetchRange(pageIndex * PageSize, PageSize);
        }

        protected int FetchCount()
        {
            return ItemsProvider.FetchCount();
        }
    }
}
