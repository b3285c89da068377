/*
 * Task scheduler that starts a new background thread for each queued task; that thread dequeues
 * one task from a shared queue and runs it. Because threads dequeue in whatever order they get
 * there, a thread may run a task other than the one whose queuing started it, but each thread runs
 * at most one task. Dispose only sets a flag: later tasks are dropped without being queued, and
 * threads that see the flag exit without running anything.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace AcsCore.MediaStreaming
{
    internal sealed class StreamingTaskScheduler : TaskScheduler, IDisposable
    {
        private const string PoolName = "StreamPool";

        private readonly ConcurrentQueue<Task> queuedTasks = new ConcurrentQueue<Task>();
        private readonly object syncRoot = new object();
        private bool isDisposed;

        public void Dispose()
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    return;
                }
                isDisposed = true;
            }
        }

        protected override void QueueTask(Task task)
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    return;
                }
            }

            queuedTasks.Enqueue(task);
            StartThread();
        }

        /// <summary>
        /// Inlining is refused, so waiting on a task never runs it on the waiting thread.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (syncRoot)
            {
                return queuedTasks.ToArray();
            }
        }

        private void StartThread()
        {
            var thread = new Thread(WorkerThread)
            {
                IsBackground = true
            };

            thread.Name = 
                string.Format(CultureInfo.InvariantCulture, "{0}_{1}", thread.ManagedThreadId, PoolName);
            thread.Start();
        }

        private void WorkerThread()
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    return;
                }
            }

            Task task;
            Asserter.Requires(queuedTasks.TryDequeue(out task));
            TryExecuteTask(task);
        }
    }
}
