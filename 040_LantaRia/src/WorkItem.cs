/*
 * IAsyncResult implementation that AsyncDispatcher uses for each queued item, holding the
 * delegate, its arguments, the result or error, and the cancel flag. The dispatcher fills the
 * public fields directly and marks the end with SetCompletedEvent. The wait handle is created
 * lazily and shares syncRoot with SetCompletedEvent, so a waiter cannot miss the completion
 * signal.
 */
using System;
using System.Threading;

namespace LantaRia
{
    internal class WorkItem : IAsyncResult, IDisposable
    {
        public AsyncCallback callback;
        public object userState;

        public ManualResetEvent waitHandle;
        public bool completedSynchronously;

        /// <summary>
        /// Guards isCompleted and waitHandle together, so creating the handle and signalling
        /// completion cannot interleave.
        /// </summary>
        public object syncRoot;

        public Delegate workDelegate;
        public object[] workDelegateParameters;

        public object result;
        public Exception error;

        public SynchronizationContext callingContext;

        public WorkItemGroup workItemGroup;

        /// <summary>
        /// Written by AsyncDispatcher without a lock: for an exclusive request, for a clear, or
        /// when dropped.
        /// </summary>
        public bool isCanceled;

        bool isCompleted;

        public WorkItem()
        {
            syncRoot = new Object();
        }

        void Close()
        {
            var handle = waitHandle;

            if ( handle != null )
                handle.Close();
        }
        #region IAsyncResult Members


        public virtual object AsyncState
        {
            get
            {
                return this.userState;
            }
        }
        /// <summary>
        /// The handle is created on first use, already signalled if the item finished earlier, so
        /// WaitOne after completion returns at once.
        /// </summary>
        public virtual WaitHandle AsyncWaitHandle
        {
            get
            {
                try
                {
                    Monitor.Enter( this.syncRoot );

                    if ( this.waitHandle == null )
                    {
                        this.waitHandle = new ManualResetEvent( this.isCompleted );
                    }
                }
                finally
                {
                    Monitor.Exit( this.syncRoot );
                }

                return this.waitHandle;
            }
        }

        public virtual bool CompletedSynchronously
        {
            get
            {
                return this.completedSynchronously;
            }
        }

        public virtual WorkItemGroup Group
        {
            get { return this.workItemGroup; }
        }

        public virtual bool IsCanceled { get { return this.isCanceled; } }

        public virtual bool IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
        }


        #endregion

        /// <summary>
        /// Setting the flag and signalling under the lock means a handle created before this call
        /// is set here, and one created after it starts signalled.
        /// </summary>
        public void SetCompletedEvent()
        {
            try
            {
                Monitor.Enter( this.syncRoot );

                this.isCompleted = true;

                var handle = this.waitHandle;

                if ( handle != null )
                    handle.Set();
            }
            finally
            {
                Monitor.Exit( this.syncRoot );
            }
        }

        /// <summary>
        /// Only the wait handle is released; with disposing false nothing happens.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                Close();
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    }
}
