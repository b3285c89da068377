/*
 * Runs queued work items one at a time, in FIFO order, on a single background STA thread, and
 * interleaves DirectShow graph event pumping when a bridge is set. Callers either enqueue and get
 * an IAsyncResult back, or block in DoWorkItem until the worker has run their item. The worker
 * loop waits on workItemEvent, either directly or through the bridge's WaitForEvents, then drains
 * the queue. The queue, the disposed flag and currentWorkItem are guarded by workItemQueueLock,
 * and the bridge is guarded by directShowLock. Dispose is itself a queued item, so work queued
 * before it still runs.
 */
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using INTERMEDIATE_DS = MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Streaming.Private
{
    [SupportedOSPlatform("windows")]
    class AsyncDispatcher : IDisposable
    {
        readonly ILog log = Log.Create();
        readonly object workItemQueueLock = new object();
        readonly object directShowLock = new object();
        readonly Queue<WorkItem> workItemQueue = new Queue<WorkItem>();
        /// <summary>
        /// How long DoWorkItem waits before it logs an assumed deadlock and then keeps waiting with
        /// no limit.
        /// </summary>
        readonly int workItemTimeoutMs = 60000; // The article says 1 minute. (https://msdn.microsoft.com/en-us/library/78b787bs.aspx)
        /// <summary>
        /// Set on every enqueue. Its raw handle is also what the bridge's WaitForEvents waits on,
        /// so a new item wakes the worker in either wait mode.
        /// </summary>
        readonly AutoResetEvent workItemEvent = new AutoResetEvent(false);

        readonly Action periodicCallback = null;
        readonly Thread workerThread = null;
        INTERMEDIATE_DS.DirectShowBridge directShowBridge = null;
        bool disposed = false;
        /// <summary>
        /// Set when an item is dequeued and cleared after it completes. It is read only for the
        /// deadlock report.
        /// </summary>
        WorkItem currentWorkItem = null;

        #region Constructors
        public AsyncDispatcher(Action periodicCallback)
        {
            this.periodicCallback = periodicCallback;
            workerThread = new Thread(DispatchWorker);
            // STA apartment, so COM objects created by work items live on this one thread. As a
            // background thread it does not keep the process alive.
            workerThread.SetApartmentState(ApartmentState.STA);
            workerThread.IsBackground = true;
            workerThread.Name = $"<{workerThread.ManagedThreadId}>AsyncDispatcher";
            workerThread.Start();
        }
        #endregion


        #region Methods
        public void Dispose()
        {
            log.Debug("Dispose initiated");

            // Shutdown runs on the worker after everything already queued. Dispose returns at once
            // without waiting for it.
            EnqueueWorkItem(() =>
            {
                lock (workItemQueueLock)
                {
                    if (disposed) return;

                    workItemEvent.Dispose();
                    foreach (var workItem in workItemQueue)
                    {
                        Log.Debug($"Work item: '{workItem.Description}' abandoned during shut down.");
                        // Abandoned items are signalled without running: EndWorkItem gives
                        // default, and their callbacks are never invoked.
                        workItem.SetCompletedEvent();
                    }
                    workItemQueue.Clear();

                    // Once this item returns, PerformWorkItems finds the queue empty and the
                    // worker loop ends on its next check.
                    disposed = true;
                    log.Debug("Dispatcher disposed");
                }
            }, isExclusive: false, description: "Dispose");
        }

        public IAsyncResult EnqueueWorkItem(WorkItem item)
        {
            lock (workItemQueueLock)
            {
                // After disposal the item is disposed and null is returned. DoWorkItem's
                // null-conditional wait then returns immediately, and EndWorkItem<T>(null) yields
                // default.
                if (disposed)
                {
                    item.Dispose();
                    return null;
                }

                workItemQueue.Enqueue(item);
                workItemEvent.Set();
                return item;
            }
        }

        public IAsyncResult EnqueueWorkItem(Func<object> work, AsyncCallback callback = null, bool isAwaitable = false, [System.Runtime.CompilerServices.CallerMemberName] string description = "")
        {
            var newItem = CreateWorkItem(work, callback, isAwaitable, description);
            return EnqueueWorkItem(newItem);
        }

        public IAsyncResult EnqueueWorkItem(Action work, AsyncCallback callback = null, bool isExclusive = false, [System.Runtime.CompilerServices.CallerMemberName] string description = "")
        {
            return EnqueueWorkItem(WrapInFunc(work), callback, isExclusive, description);
        }

        /// <summary>
        /// Every pending item is signalled complete without running and without its callback, then
        /// the new item is queued alone. An item already executing is unaffected.
        /// </summary>
        public IAsyncResult EnqueueWorkItemAfterClear(Action work, AsyncCallback callback = null, [System.Runtime.CompilerServices.CallerMemberName] string description = "")
        {
            lock (workItemQueueLock)
            {
                if (disposed) return null;

                var newItem = CreateWorkItem(WrapInFunc(work), callback, false, description);

                foreach (var item in workItemQueue) item.SetCompletedEvent();
                log.Debug("Clearing dispatcher queue for '{0}'", workerThread.Name);
                workItemQueue.Clear();

                workItemQueue.Enqueue(newItem);
                workItemEvent.Set();
                return newItem;
            }
        }

        /// <summary>
        /// Captures the caller's SynchronizationContext, to which the callback is later posted.
        /// </summary>
        public static WorkItem CreateWorkItem(Func<object> work, AsyncCallback callback = null, bool isAwaitable = false, string description = "")
            => new WorkItem(work, callback, SynchronizationContext.Current, isAwaitable, description);

        public static WorkItem CreateWorkItem(Action work, AsyncCallback callback = null, bool isExclusive = false, string description = "")
            => CreateWorkItem(WrapInFunc(work), callback, isExclusive, description);

        public static void EndWorkItem(IAsyncResult ar) => EndWorkItem<object>(ar);

        /// <summary>
        /// A null or foreign IAsyncResult yields default. A stored MediaStreamException is rethrown
        /// as is, and any other error is wrapped. A null Result also yields default: a Func that
        /// returned a boxed 5 with T=int gives 5, while an Action item gives 0.
        /// </summary>
        public static T EndWorkItem<T>(IAsyncResult ar)
        {
            if (!(ar is WorkItem someWorkItem))
                return default;
            else if (someWorkItem.Error != null)
            {
                if (someWorkItem.Error is MediaStreamException)
                {
                    throw someWorkItem.Error;
                }
                throw new MediaStreamException("Exception in EndWorkItem", someWorkItem.Error);
            }

            T result = someWorkItem.Result is Object ? (T)someWorkItem.Result : default;
            someWorkItem.Dispose();

            return result;
        }

        public void DoWorkItem(Action work, [System.Runtime.CompilerServices.CallerMemberName] string description = "")
        {
            var workItem = EnqueueWorkItem(WrapInFunc(work), isAwaitable: true, description: description) as WorkItem;

            using (workItem)
            {
                // Waits up to workItemTimeoutMs. On timeout it logs the worker's current item and
                // queue size, then waits without limit. The using block disposes the item
                // afterwards, and a null item skips both.
                if (workItem?.AsyncWaitHandle.WaitOne(workItemTimeoutMs, true) == false)
                {
                    ReportAssumedDeadlock(description);

                    // Do one more wait, cause we know it's valuable to wait for the job to finish
                    workItem.AsyncWaitHandle.WaitOne(Timeout.Infinite, true);
                    Log.Warn("Recovered from assumed deadlock");
                }
            }
        }

        public T DoWorkItem<T>(Func<object> work, [System.Runtime.CompilerServices.CallerMemberName] string description = "")
        {
            var workItem = EnqueueWorkItem(work, isAwaitable: true, description: description);

            if (workItem?.AsyncWaitHandle.WaitOne(workItemTimeoutMs, true) == false)
            {
                ReportAssumedDeadlock(description);

                // Do one more wait, cause we know it's valuable to wait for the job to finish
                workItem.AsyncWaitHandle.WaitOne(Timeout.Infinite, true);
                Log.Warn("Recovered from assumed deadlock");
            }

            // EndWorkItem disposes the item on success and rethrows any stored error.
            return EndWorkItem<T>(workItem);
        }

        public void SetDirectShowGraphManager(INTERMEDIATE_DS.DirectShowBridge value)
        {
            // Can be called from any thread. It blocks while the worker sits inside WaitForEvents,
            // because that wait holds the same lock.
            lock (directShowLock)
            {
                this.directShowBridge = value;
            }
        }

        void DispatchWorker()
        {
            try
            {
                while (!disposed)
                {
                    if (!PumpDirectShowEvents())
                    {
                        // We don't have an event-handle on which to enter a message pump
                        workItemEvent.WaitOne(1000, true);  // We wait on this event with a timeout just to make sure we don't miss any event that isn't IDirectShow-related
                    }
                    // Runs whether the wait ended by signal or timeout, so the 1 s timeout at most
                    // delays queued items.
                    PerformWorkItems();
                }
                log.Debug("DirectShow dispatcher thread ran to completion.");
            }
            finally
            {
                // If work items created a WPF Dispatcher on this thread, it is shut down when the
                // loop ends or throws.
                Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
                if (dispatcher != null && !dispatcher.HasShutdownStarted)
                    dispatcher.InvokeShutdown();
            }
        }

        bool PumpDirectShowEvents()
        {
            lock (directShowLock)
            {
                if (directShowBridge != null)
                {
                    // Safe handle reference counting
                    bool handleAcquired = false;
                    // Raising the SafeHandle's reference count keeps the handle open while the
                    // bridge uses the raw value, even if Dispose disposes workItemEvent meanwhile.
                    workItemEvent.SafeWaitHandle.DangerousAddRef(ref handleAcquired);

                    if (!handleAcquired)
                    {
                        Log.Error("Failed to increment reference count on workItemEvents wait handle");
                        return false;
                    }

                    var waitHandle = workItemEvent.SafeWaitHandle.DangerousGetHandle();
                    // periodicCallback runs once before the first wait and again after every
                    // WAIT_TIMEOUT. Any other return from WaitForEvents ends the loop.
                    do
                    {
                        periodicCallback();
                    }
                    while (directShowBridge.WaitForEvents(waitHandle) == 0x102); // WAIT_TIMEOUT

                    workItemEvent.SafeWaitHandle.DangerousRelease();

                    // Events that arrived during the wait are handled here. Returning true makes
                    // the caller skip the plain 1 s wait.
                    directShowBridge.PumpPendingEvents();
                    return true;
                }
                return false;
            }
        }

        void PerformWorkItems()
        {
            while (true)
            {
                WorkItem item;
                lock (workItemQueueLock)
                {
                    if (!workItemQueue.Any()) break;
                    // One item is dequeued per lock, so items enqueued while another runs are
                    // picked up in the same drain.
                    item = workItemQueue.Dequeue();
                    currentWorkItem = item;
                }

                lock (directShowLock)
                {
                    if (directShowBridge != null)
                    {
                        // Graph events are pumped and periodicCallback runs before every item, not
                        // only once per wake-up.
                        directShowBridge.PumpPendingEvents();
                        periodicCallback();
                    }
                }
                
                // Do the work
                try
                {
                    log.Trace("Performing work item: {0}", item.Description);
                    item.Result = item.Work();
                    log.Trace("{0} done", item.Description);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    log.Warn("Invoked method {0} threw an exception. {1}", item.Description, ex);
                    item.Error = ex;
                }

                // Completion is signalled before the callback, so blocked callers can wake before
                // it runs.
                item.SetCompletedEvent();
                
                currentWorkItem = null;

                // Process callback
                if (item.Callback != null)
                {
                    // The callback goes to the creator's context if one was captured, otherwise to
                    // the thread pool. PostItemCallback logs any exception it throws.
                    if (item.CallingContext != null)
                        item.CallingContext?.Post(PostItemCallback, item);
                    else
                        Task.Run(() => PostItemCallback(item)).FailOnFaulted();
                }
            }
        }

        void ReportAssumedDeadlock(string description)
        {
            Log.Warn("Potential deadlock discovered on '{0}' when waiting for: '{1}' Dispatcher currently processing: '{2}' queue size: {3}", workerThread.Name, description, currentWorkItem?.Description ?? "None", workItemQueue.Count);
        }

        void PostItemCallback(object state)
        {
            var item = (WorkItem)state;
            try
            {
                item.Callback(item);
            }
            catch (Exception ex)
            {
                log.Error("Exception caught: {0}", ex);
            }
        }
        
        /// <summary>
        /// Adapts an Action to the Func path. The null result makes EndWorkItem&lt;T&gt; return
        /// default.
        /// </summary>
        static Func<object> WrapInFunc(Action action) => () => { action(); return null; };
        #endregion
    }
}
