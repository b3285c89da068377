using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;

namespace Client.Common.Cache
{
    /// <summary>
    /// Base class for all local caches.
    /// </summary>
    /// <remarks>
    /// These local caches might be called from <see cref="AggregatedCacheServiceBase"/> flushes.
    /// A cache flushes the latest data and then update the local data repository accordingly.
    /// </remarks>
    public abstract class BaseCache : DependencyObject, IBaseCache
    {
        /// <summary>
        /// Every flush of this cache goes through this throttler.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Completed by the first successful flush only. It stays pending when flushes keep
        /// failing.
        /// </summary>
        private readonly TaskCompletionSource<object> firstFlushCompletionSource = new TaskCompletionSource<object>();

        private bool isStarted;

        /// <summary>
        /// Resolves the dispatcher service when the cache is constructed.
        /// </summary>
        protected BaseCache()
        {
            UpdateOnStart = true;
            dispatcherService = ServiceLocator.Get<IDispatcherService>();
        }

        protected abstract ILog Logger { get; }

        /// <summary>
        /// Property which determines if the cache should get updates
        /// when the framework is started.
        /// Some caches are only to be used by user configuration and will
        /// therefore not get updates on start necessarily.
        /// </summary>
        public bool UpdateOnStart { get; protected set; }

        /// <summary>
        /// Property indicating whether a database fetch has been performed for this cache.
        /// (Database has been flushed once.)
        /// </summary>
        public bool HasBeenFlushed { get; private set; }

        /// <summary>
        /// Request that the latest data is fetched from the domain and then stored in the local data
        /// repository specific for this cache.
        /// </summary>
        /// <remarks>
        /// The flushing occurs on the main UI thread with Priority Background. This means that this method could be called multiple times
        /// before the actual flushing takes place without overloading the UI thread. When the method is finally called, and the latest
        /// version has been fetched from the domain (using the database version number), the asynchronous task can complete.
        /// 
        /// You cannot perform async operations in the setter of this property including Dispatcher calls. 
        /// The application will simply crash with a misterious message: "Rendering end-of-block failed".
        /// Wait for the completion and then perform eventual DependencyProperty sets instead.
        /// If anything else should be done, such as loading something from the database, better create a helper method and do that
        /// in the cache.
        /// </remarks>
        public void RequestFlush()
        {
            Logger.Info("RequestFlush");
            // Queued at Background priority with no cancellation. Exceptions escaping the flush go
            // to CrashOnFaulted.
            dispatcherService.BeginDispatchOnUIThread(() => { FlushAsync(CancellationToken.None).CrashOnFaulted(); }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Asynchronously waits for the first database flush to complete
        /// </summary>
        public Task WaitForFirstFlushAsync()
        {
            return firstFlushCompletionSource.Task;
        }

        /// <summary>
        /// Update /flush all the data again.
        /// </summary>
        public virtual void UpdateAll()
        {
            RequestFlush();
        }

        /// <summary>
        /// Start updating the cache on database changes and also reflect the back on 
        /// db changes with the cache data.
        /// </summary>
        public void StartUpdating()
        {
            // The flag is set before the subclass starts, so flushes it triggers are not dropped.
            isStarted = true;
            InternalStartUpdating();
        }

        /// <summary>
        /// Stop updating the cache. Must only be called when the 
        /// service no longer wants to receive updates and publish database data.
        /// </summary>
        public void StopUpdating()
        {
            isStarted = false;
            InternalStopUpdating();
        }

        /// <summary>
        /// Clears the local data of this cache.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Handles the internal logic for <see cref="StartUpdating"/>.
        /// </summary>
        protected abstract void InternalStartUpdating();

        /// <summary>
        /// Handles the internal logic for <see cref="StopUpdating"/>.
        /// </summary>
        protected abstract void InternalStopUpdating();

        protected async Task FlushAsync(CancellationToken ct)
        {
            // Requests made before StartUpdating or after StopUpdating are dropped without
            // logging.
            if (!isStarted)
            {
                return;
            }

            Logger.Info("Flush on thread: {0}", Environment.CurrentManagedThreadId);
            AssertUIThread();
            await taskThrottler.Run(() => InternalFlushAsync(ct), ct);
        }

        /// <summary>
        /// Called by <see cref="InternalFlushAsync"/> to execute a server query using the 
        /// parameter(s) retrieved from services or the database.
        /// </summary>
        /// <param name="ct"></param>
        protected abstract Task ExecuteFlushTaskAsync(CancellationToken ct);

        protected abstract void ClearVersionNumbers();

        /// <summary>
        /// Executes after a successful flush.
        /// </summary>
        protected virtual void PerformPostFlushOperations()
        {
        }
      
        protected static void AssertUIThread()
        {
            // Without a current Application, the check uses the calling thread's own dispatcher
            // and so passes on any thread.
            Asserter.Requires(System.Windows.Application.Current?.Dispatcher.CheckAccess() ?? Dispatcher.CurrentDispatcher.CheckAccess());
        }

        private async Task InternalFlushAsync(CancellationToken ct)
        {
            Logger.Info("InternalFlush on thread: {0}", Environment.CurrentManagedThreadId);
            try
            {
                // HasBeenFlushed and the first-flush task change only when this completes without
                // throwing.
                await ExecuteFlushTaskAsync(ct);
                HasBeenFlushed = true;
                // TrySetResult is used because later flushes reach this line again after the task
                // has completed.
                firstFlushCompletionSource.TrySetResult(true);
                PerformPostFlushOperations();
            }
            catch (CommunicationException e)
            {
                Logger.Warn("Communication Exception occurred while performing a task, {0}", e);
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                ForceRefresh();
            }
        }

        /// <summary>
        /// Clearing version numbers makes the next flush fetch everything. The flush is queued
        /// through the dispatcher, not awaited here.
        /// </summary>
        private void ForceRefresh()
        {
            Logger.Error("ForceRefresh() had to be called.");
            ClearVersionNumbers();
            RequestFlush();
        }
    }
}
