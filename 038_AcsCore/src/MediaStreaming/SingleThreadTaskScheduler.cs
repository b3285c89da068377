using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A task scheduler that uses a single thread and a job queue to process scheduled tasks.
    /// </summary>
    /// <remarks>
    /// Does not support task inlining. This means that a call to task.Wait()
    /// will not run an enqueued task in the calling thread and block its execution,
    /// instead the task is scheduled on the thread this scheduler is tied to.
    /// </remarks>
    public sealed class SingleThreadTaskScheduler : TaskScheduler, IAsyncDisposable
    {
        private readonly Thread thread;
        private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();
        /// <summary>
        /// Continuations run asynchronously, so code awaiting DisposeAsync never continues on the
        /// scheduler thread while it is still finishing Run.
        /// </summary>
        private readonly TaskCompletionSource<object> disposedCompletedTcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleThreadTaskScheduler"/> class.
        /// </summary>
        /// <param name="threadName">The format of the thread name; a {0} placeholder is replaced by the managed thread id.</param>
        /// <param name="priority">The optional thread priority for control of CPU resources.</param>
        public SingleThreadTaskScheduler(string threadName, ThreadPriority priority = ThreadPriority.Normal)
        {
            // The thread is a background thread, so it does not keep the process alive if
            // DisposeAsync is never called.
            thread = new Thread(Run)
            {
                IsBackground = true,
                Priority = priority,
            };

            // threadName is a format string. For example, "Rec{0}" on managed thread 12 gives
            // "Rec12". Braces that are not placeholders make string.Format throw.
            thread.Name = string.Format(CultureInfo.InvariantCulture, threadName, thread.ManagedThreadId);
            // The scheduler is passed as the thread argument, because Run is static.
            thread.Start(this);
        }

        /// <summary>
        /// Gets the maximum concurrency level this scheduler is able to support.
        /// </summary>
        public override int MaximumConcurrencyLevel => 1;

        /// <summary>
        /// Cleanly shuts down the scheduler, waiting for existing jobs to complete.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // After CompleteAdding, tasks already queued still run, and any further QueueTask call
            // throws InvalidOperationException.
            tasks.CompleteAdding();

            // Wait for the thread to leave the queue consuming loop
            await disposedCompletedTcs.Task;
        }

        /// <summary>
        /// Adds a <see cref="Task"/> to the queue to be executed by the scheduler thread.
        /// </summary>
        /// <param name="task">The Task to be queued.</param>
        protected override void QueueTask(Task task)
        {
            // Blocks only if the collection is bounded. This one is unbounded, so Add returns at
            // once.
            tasks.Add(task);
        }

        /// <summary>
        /// For internal use by the debugger/debugging extension (VS).
        /// </summary>
        /// <returns>Scheduled tasks.</returns>
        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return tasks.ToArray();
        }

        /// <summary>
        /// Not supported!
        /// </summary>
        /// <param name="task">Task to execute.</param>
        /// <param name="taskWasPreviouslyQueued">if set to <c>true</c> [task was previously queued].</param>
        /// <returns>True if task could be executed.</returns>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Don't inline task since the inline logic is not thread safe
            return Thread.CurrentThread == thread && TryExecuteTask(task);
        }

        /// <summary>
        /// Runs on the scheduler thread for its whole life and executes tasks one at a time, in
        /// queue order.
        /// </summary>
        private static void Run(object parameter)
        {
            var scheduler = (SingleThreadTaskScheduler)parameter;
            // The loop ends once adding is complete and the queue is empty.
            foreach (var task in scheduler.tasks.GetConsumingEnumerable())
            {
                scheduler.TryExecuteTask(task);
            }

            // The completion source is signalled before the collection is disposed, so
            // DisposeAsync finishes while the thread is still cleaning up.
            scheduler.disposedCompletedTcs.SetResult(null);
            scheduler.tasks.Dispose();
        }
    }
}
