using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.UI.DataVirtualization
{
    /// <summary>
    /// <see cref="VirtualizingCollection{T}"/> that fetches the count and the pages on the thread pool
    /// and reports each arrival on the creating thread's context (Reset), with IsLoading while busy.
    /// </summary>
    public class AsyncVirtualizingCollection<T> : VirtualizingCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly SynchronizationContext synchronizationContext;

        private bool isLoading;

        public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, TimeSpan pageTimeout)
            : base(itemsProvider, pageSize, pageTimeout)
        {
            synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsLoading)));
                }
            }
        }

        protected override void LoadCount()
        {
            Count = 0;
            IsLoading = true;
            Task.Run(() => FetchCount()).ContinueWith(task => synchronizationContext.Post(_ =>
            {
                Count = task.Status == TaskStatus.RanToCompletion ? task.Result : 0;
                IsLoading = false;
                FireCollectionReset();
            }, null));
        }

        protected override void LoadPage(int pageIndex)
        {
            IsLoading = true;
            Task.Run(() => FetchPage(pageIndex)).ContinueWith(task => synchronizationContext.Post(_ =>
            {
                PopulatePage(pageIndex, task.Status == TaskStatus.RanToCompletion ? task.Result : new List<T>());
                IsLoading = false;
                FireCollectionReset();
            }, null));
        }

        private void FireCollectionReset()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
