/*
 * Runs queued delegates one at a time on a dedicated STA worker thread and reports each result
 * through WorkItem as an IAsyncResult. Callers queue work with BeginWorkItem or
 * BeginWorkItemWithClear, or run it synchronously with DoWorkItem, and read results with
 * EndWorkItem. Between items, and whenever a wait times out, the worker services the DShow
 * connector and calls the position updater. The queue is guarded by syncRoot and the connector
 * pointer by connectorSyncRoot. Shutdown queues its own item, so earlier work finishes before the
 * loop stops.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using log4net;


namespace LantaRia
{
    /// <summary>
    /// Declared unsafe because it keeps a raw DShowConnector pointer and hands it, together with
    /// the event's native handle, to FFWorkerProxy.
    /// </summary>
    internal unsafe class AsyncDispatcher
    {
        /// <summary>
        /// FFWorkerProxy.Wait result that sends the worker back into the wait after a position
        /// update, rather than on to the callback and queue handling.
        /// </summary>
        const uint WaitTimeout = 258;

        /// <summary>
        /// Raised on the worker thread after the loop ends, so handlers run there and not on a
        /// caller's synchronization context.
        /// </summary>
        public event EventHandler DispatchWorkerEnded;

        /// <summary>
        /// FIFO queue guarded by syncRoot: producers append at the back and the worker removes from
        /// the front.
        /// </summary>
        LinkedList<WorkItem> workItems;

        /// <summary>
        /// Auto-reset, so several Set calls before one wait give a single wake-up; nothing is lost
        /// because the worker drains the whole queue each pass.
        /// </summary>
        AutoResetEvent workItemEvent;

        /// <summary>
        /// Null until SetDShowConnector supplies one; while it is null the worker waits on
        /// workItemEvent alone.
        /// </summary>
        DShowConnector* connector;

        /// <summary>
        /// Written only by ShutdownImpl, which runs as a queued item, and checked only at the top
        /// of each outer loop pass.
        /// </summary>
        volatile bool shouldQuit;

        object syncRoot;

        /// <summary>
        /// The worker never holds this lock and syncRoot together: it releases syncRoot before
        /// taking this lock for each item.
        /// </summary>
        object connectorSyncRoot;

        ThreadStart positionUpdater;

        static readonly ILog log = LogManager.GetLogger(typeof(AsyncDispatcher));

        public AsyncDispatcher( ThreadStart positionUpdater )
        {
            this.positionUpdater = positionUpdater;

            syncRoot = new Object();
            connectorSyncRoot = new Object();

            workItemEvent = new AutoResetEvent( false );

            workItems = new LinkedList<WorkItem>();

            shouldQuit = false;

            ThreadStart ts = new ThreadStart( this.DispatchWorker );

            Thread newThread = new Thread( ts );
            // Background, so the thread does not keep the process alive; it starts before the
            // constructor returns, so work can be queued at once.
            newThread.SetApartmentState( ApartmentState.STA );
            newThread.IsBackground = true;
            newThread.Name = String.Format( "<{0}>AsyncDispatcher", newThread.ManagedThreadId );

            newThread.Start();
        }

        /// <summary>
        /// Queues a new item; an exclusive request cancels the newest pending item of the same
        /// group, skipping Ignorable items at the tail.
        /// </summary>
        public IAsyncResult BeginWorkItem( Delegate work, AsyncCallback callback, WorkItemGroup workItemGroup, object userState, params object[] parameters )
        {
            WorkItem workItem = this.CreateWorkItem( work, callback, workItemGroup, userState, parameters );

            bool isExclusiveGroupRequest = ( workItemGroup & WorkItemGroup.Exclusive ) != 0;

            try
            {
                Monitor.Enter( this.syncRoot );

                // Example: queue [A(group G), B(Ignorable)] plus a new G item: the walk steps from
                // B back to A, A matches G, so A is marked canceled. Only that one item is
                // compared.
                if ( isExclusiveGroupRequest && this.workItems.Count > 0 )
                {
                    LinkedListNode<WorkItem> lastWorkItem = this.workItems.Last;

                    // Stops at the first node even if it is Ignorable, and that node's group is
                    // then compared like any other.
                    while( lastWorkItem.Previous != null && lastWorkItem.Value.Group == WorkItemGroup.Ignorable )
                    {
                        lastWorkItem = lastWorkItem.Previous;
                    }

                    if ( lastWorkItem.Value.Group == workItemGroup )
                    {
                        lastWorkItem.Value.isCanceled = true;
                    }
                }

                this.workItems.AddLast( workItem );
            }
            finally
            {
                Monitor.Exit( this.syncRoot );
            }

            // Signalled after the lock is released, so the woken worker can take syncRoot at once.
            this.workItemEvent.Set();

            return workItem;
        }

        public IAsyncResult BeginWorkItem( Delegate work, AsyncCallback callback, object userState, params object[] parameters )
        {
            return this.BeginWorkItem( work, callback, WorkItemGroup.Undefined, userState, parameters );
        }

        /// <summary>
        /// Same exclusive-cancel rule as above for an item built earlier, such as by
        /// CreateWorkItem, taking the group from the item.
        /// </summary>
        public IAsyncResult BeginWorkItem( WorkItem item )
        {
            bool isExclusiveGroupRequest = (item.workItemGroup & WorkItemGroup.Exclusive) != 0;

            try
            {
                Monitor.Enter( this.syncRoot );

                if ( isExclusiveGroupRequest && this.workItems.Count > 0 )
                {
                    LinkedListNode<WorkItem> lastWorkItem = this.workItems.Last;

                    while ( lastWorkItem.Previous != null && lastWorkItem.Value.Group == WorkItemGroup.Ignorable )
                    {
                        lastWorkItem = lastWorkItem.Previous;
                    }

                    if ( lastWorkItem.Value.Group == item.workItemGroup )
                    {
                        lastWorkItem.Value.isCanceled = true;
                    }
                }

                this.workItems.AddLast( item );
            }
            finally
            {
                Monitor.Exit( this.syncRoot );
            }

            this.workItemEvent.Set();

            return item;
        }


        public IAsyncResult BeginWorkItemWithClear( Delegate work, AsyncCallback callback, object userState, params object[] parameters )
        {
            WorkItem workItem = this.CreateWorkItem( work, callback, WorkItemGroup.Undefined, userState, parameters );

            List<WorkItem> droppedItems = new List<WorkItem>();

            try
            {
                Monitor.Enter( this.syncRoot );

                // Drops every pending item; dropped items are completed as canceled once the
                // lock is released.
                droppedItems.AddRange( this.workItems );
                this.workItems.Clear();

                this.workItems.AddLast( workItem );
            }
            finally
            {
                Monitor.Exit( this.syncRoot );
            }

            // Dropped items never ran: they are completed with no result, and EndWorkItem on them
            // throws InvalidOperationException. This happens after the lock is released, so
            // callbacks run without syncRoot held.
            foreach ( WorkItem droppedItem in droppedItems )
            {
                droppedItem.isCanceled = true;
                droppedItem.SetCompletedEvent();

                if ( droppedItem.callback != null )
                {
                    if ( droppedItem.callingContext != null )
                    {
                        droppedItem.callingContext.Post( PostItemCallback, droppedItem );
                    }
                    else
                    {
                        PostItemCallback( droppedItem );
                    }
                }
            }

            this.workItemEvent.Set();

            return workItem;
        }


        /// <summary>
        /// Captures the caller's SynchronizationContext, so the completion callback is posted back
        /// to that context; with none, the callback runs on the worker thread.
        /// </summary>
        public WorkItem CreateWorkItem( Delegate work, AsyncCallback callback, WorkItemGroup workItemGroup, object userState, params object[] parameters )
        {
            WorkItem workItem = new WorkItem();
            workItem.workDelegate = work;

            workItem.workDelegateParameters = parameters;

            workItem.callback = callback;

            workItem.userState = userState;
            workItem.callingContext = SynchronizationContext.Current;

            workItem.workItemGroup = workItemGroup;

            return workItem;
        }


        /// <summary>
        /// Clears workDelegate, then throws before returning the result, checking for an error
        /// first and then for cancellation.
        /// </summary>
        public static object EndWorkItem( IAsyncResult ar )
        {
            WorkItem workItem = (WorkItem)ar;

            workItem.workDelegate = null;

            if ( workItem.error != null )
            {
                Exception exceptionToBeThrown = workItem.error;

                // DynamicInvoke wraps exceptions thrown by the target in
                // TargetInvocationException, so one level is unwrapped and the target's own
                // exception is wrapped in QuaraVel instead.
                if ( workItem.error.InnerException != null )
                {
                    exceptionToBeThrown = workItem.error.InnerException;
                }

                throw new QuaraVel( "Exception in EndWorkItem", exceptionToBeThrown );
            }

            // A canceled item is never invoked, so its error is null and this check is reached.
            if ( workItem.IsCanceled == true )
            {
                throw new InvalidOperationException( "Call was canceled by subsequent exclusive call." );
            }

            return workItem.result;
        }


        /// <summary>
        /// Blocks until the item completes. Called from work running on the dispatcher thread it
        /// would never return, since only that thread runs queued items.
        /// </summary>
        public object DoWorkItem( Delegate work, WorkItemGroup workItemGroup, params object[] parameters )
        {
            IAsyncResult ar = this.BeginWorkItem( work, null, workItemGroup, null, parameters );
            ar.AsyncWaitHandle.WaitOne( Timeout.Infinite, true );
            return AsyncDispatcher.EndWorkItem( ar );
        }


        public object DoWorkItem( Delegate work, params object[] parameters )
        {
            return DoWorkItem( work, WorkItemGroup.Undefined, parameters );
        }

        /// <summary>
        /// Blocks while the worker is inside its Wait loop, because that loop holds
        /// connectorSyncRoot throughout.
        /// </summary>
        public void SetDShowConnector( DShowConnector* connector )
        {
            Monitor.Enter( this.connectorSyncRoot );
            try
            {
                this.connector = connector;
            }
            finally
            {
                Monitor.Exit( this.connectorSyncRoot );
            }
        }

        /// <summary>
        /// Returns without waiting; the flag is set only when the worker reaches this item, after
        /// every item queued ahead of it.
        /// </summary>
        public void Shutdown()
        {
            ThreadStart shutdownDelegate = new ThreadStart( this.ShutdownImpl );

            this.BeginWorkItem( shutdownDelegate, null, WorkItemGroup.Undefined, null, new object[0] );
        }

        [HandleProcessCorruptedStateExceptions]
        void DispatchWorker()
        {
            Exception threadCaughtException = null;
            while ( !this.shouldQuit )
            {
                bool mustWait = false;

                Monitor.Enter( this.connectorSyncRoot );
                try
                {
                    if( this.connector != null )
                    {
                        // While Wait reports a timeout, the position is refreshed and the wait
                        // repeats with connectorSyncRoot still held.
                        while ( (uint)FFWorkerProxy.Wait( this.connector, workItemEvent.Handle.ToPointer() ) == WaitTimeout )
                        {
                            positionUpdater();
                        }

                        FFWorkerProxy.HandleDShowCallback( this.connector );
                    }
                    else
                    {
                        mustWait = true;
                    }
                }
                finally
                {
                    Monitor.Exit( this.connectorSyncRoot );
                }

                if ( mustWait )
                {
                    // With no connector set, this waits on the event alone, for up to one second,
                    // so a newly set connector is picked up on a later pass.
                    this.workItemEvent.WaitOne( 1000, true );
                }

                Monitor.Enter( this.syncRoot );

                try
                {
                    // Drains everything queued, including items added while others run. A shutdown
                    // item sets shouldQuit, but this loop still empties the queue before the outer
                    // check sees it.
                    while( this.workItems.Count > 0 )
                    {
                        WorkItem workItem = this.workItems.First.Value;

                        this.workItems.RemoveFirst();

                        // Released while the item runs, so producers can keep appending and
                        // callers of BeginWorkItemWithClear are not blocked.
                        Monitor.Exit( syncRoot );

                        Monitor.Enter( connectorSyncRoot );
                        try
                        {
                            var connectorX = connector;

                            if ( connectorX != null )
                            {
                                // The connector is copied inside the lock, so one pointer is used
                                // for both calls even if SetDShowConnector runs just afterwards.
                                FFWorkerProxy.HandleDShowCallback( connectorX );

                                positionUpdater();
                            }
                        }
                        finally
                        {
                            Monitor.Exit( connectorSyncRoot );
                        }

                        try
                        {
                            if ( workItem.IsCanceled == false )
                            {
                                // Any exception is logged and stored in error; the loop goes on
                                // with the next item.
                                workItem.result = workItem.workDelegate.DynamicInvoke( workItem.workDelegateParameters );
                            }

                        }
                        catch ( Exception ex )
                        {
                            threadCaughtException = ex;
                            var message = string.Concat( "Exception was caught when doing dynamic invoke in DispatchWorker.\nInvoked method: ", workItem.workDelegate.Method.Name );
                            log.Warn( message, threadCaughtException );
                            workItem.error = threadCaughtException;
                        }

                        // Completion is signalled before the callback, so a callback that calls
                        // EndWorkItem finds the item already finished.
                        workItem.SetCompletedEvent();

                        if ( workItem.callback != null )
                        {
                            if ( workItem.callingContext != null )
                            {
                                workItem.callingContext.Post( PostItemCallback, workItem );
                            }
                            else
                            {
                                PostItemCallback( workItem );
                            }
                        }

                        // Retaken before the Count check; the finally Exit balances this Enter, or
                        // the one before the loop if the queue was empty.
                        Monitor.Enter( syncRoot );
                    }
                }
                finally
                {
                    Monitor.Exit( syncRoot );
                }
            }

            // Counts items queued after the loop ended; they are never run or completed.
            log.Info( $"Worker Thread Completed, items remaining {workItems.Count}." );

            var handler = DispatchWorkerEnded;

            if ( handler != null )
            {
                handler( this, EventArgs.Empty );
            }
        }

        [HandleProcessCorruptedStateExceptions]
        void PostItemCallback( object state )
        {
            WorkItem workItem = (WorkItem)state;

            Exception threadCaughtException = null;
            AccessViolationException accessViolationException = null;

            try
            {
                workItem.callback( workItem );
            }
            catch(AccessViolationException ex)
            {
                accessViolationException = ex;
                log.FatalFormat( "AccessViolationException was caught when doing dynamic invoke in PostItemCallback. {0}", accessViolationException);
                throw;
            }
            catch ( Exception ex )
            {
                threadCaughtException = ex;
                log.ErrorFormat( "Work item callback throwed an exception, {0}", threadCaughtException );
            }
        }

        /// <summary>
        /// Runs on the worker as an ordinary queued item and only sets the flag.
        /// </summary>
        private void ShutdownImpl()
        {
            log.Info( "AsyncDispatcher shutdown." );
            shouldQuit = true;
        }
    }
}
