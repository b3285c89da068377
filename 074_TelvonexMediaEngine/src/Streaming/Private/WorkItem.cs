/*
 * Tracks one unit of queued work as an IAsyncResult: the work delegate, its result or error,
 * completion flag and callback. Completion is signalled by SetCompletedEvent, which sets the flag
 * and, when a wait handle exists, releases waiters under the same lock so readers of
 * AsyncWaitHandle see a consistent state.
 */
namespace Telvonex.MediaEngine.Streaming.Private
{
    using System;
    using System.Threading;

    internal partial class WorkItem : IAsyncResult, IDisposable
    {
        private readonly ManualResetEvent waitHandle;

        private readonly object syncRoot;

        public SynchronizationContext CallingContext { get; set; }

        public Exception Error { get; set; }

        public bool IsCompleted { get; set; }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // Without a wait handle there is nothing to wait on, so asking for it throws
                // instead of returning null.
                if (this.waitHandle == null)
                {
                    throw new InvalidOperationException(
                        "WorkItem needs to be constructed with the awaitable parameter set to true in order to acces the AsyncWaitHandle");
                }

                lock (this.syncRoot)
                {
                    return this.waitHandle;
                }
            }
        }

        object IAsyncResult.AsyncState { get; }

        bool IAsyncResult.CompletedSynchronously { get; }

        public object Result { get; set; }

        public Func<object> Work { get; }

        public string Description { get; }

        public AsyncCallback Callback { get; }

        public void Dispose()
        {
            this.waitHandle?.Dispose();
        }

        /// <summary>
        /// Setting the flag and the handle inside one lock keeps IsCompleted true before any waiter
        /// wakes.
        /// </summary>
        public void SetCompletedEvent()
        {
            lock (this.syncRoot)
            {
                this.IsCompleted = true;
                this.waitHandle?.Set();
            }
        }
    }
}
