using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// Runs at most maxConcurrency tasks at once. Work that has to wait is started by priority
    /// (highest first), in arrival order within one priority, in the synchronization context it was
    /// queued from (the UI thread's when queued there), as work that need not wait starts on the
    /// queuing thread.
    /// </summary>
    public class TaskThrottler
    {
        private readonly int maxConcurrency;
        private readonly object syncRoot = new object();
        private readonly SortedDictionary<TaskPriority, Queue<Action>> waiting =
            new SortedDictionary<TaskPriority, Queue<Action>>(Comparer<TaskPriority>.Create((a, b) => b.CompareTo(a)));
        private int running;

        public TaskThrottler(int maxConcurrency)
        {
            if (maxConcurrency < 1)
                throw new ArgumentOutOfRangeException(nameof(maxConcurrency));
            this.maxConcurrency = maxConcurrency;
        }

        public Task<TResult> Run<TResult>(Func<Task<TResult>> taskFunction, TaskPriority priority = TaskPriority.Normal)
        {
            var completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(priority, () => Start(taskFunction, completion));
            return completion.Task;
        }

        public Task Run(Func<Task> taskFunction, TaskPriority priority = TaskPriority.Normal)
        {
            return Run(async () =>
            {
                await taskFunction().ConfigureAwait(false);
                return true;
            }, priority);
        }

        /// <summary>
        /// As <see cref="Run(Func{Task}, TaskPriority)"/>; work still waiting for its turn when the token is
        /// cancelled is not started, and the task returned is cancelled.
        /// </summary>
        public Task Run(Func<Task> taskFunction, CancellationToken ct)
        {
            return Run(() => ct.IsCancellationRequested ? Task.FromCanceled(ct) : taskFunction());
        }

        /// <summary>
        /// As <see cref="Run(Func{Task}, CancellationToken)"/>, for work with a result.
        /// </summary>
        public Task<TResult> Run<TResult>(Func<Task<TResult>> taskFunction, CancellationToken ct)
        {
            return Run(() => ct.IsCancellationRequested ? Task.FromCanceled<TResult>(ct) : taskFunction());
        }

        private void Enqueue(TaskPriority priority, Action start)
        {
            var context = SynchronizationContext.Current;
            lock (syncRoot)
            {
                if (running < maxConcurrency)
                {
                    running++;
                }
                else
                {
                    if (!waiting.TryGetValue(priority, out var queue))
                        waiting[priority] = queue = new Queue<Action>();
                    queue.Enqueue(context == null ? start : () => context.Post(_ => start(), null));
                    return;
                }
            }

            start();
        }

        private void Start<TResult>(Func<Task<TResult>> taskFunction, TaskCompletionSource<TResult> completion)
        {
            Task<TResult> task;
            try
            {
                task = taskFunction();
            }
            catch (Exception e)
            {
                task = Task.FromException<TResult>(e);
            }

            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    completion.TrySetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled)
                    completion.TrySetCanceled();
                else
                    completion.TrySetResult(t.Result);
                Finished();
            }, TaskScheduler.Default);
        }

        private void Finished()
        {
            Action next = null;
            lock (syncRoot)
            {
                foreach (var queue in waiting.Values)
                {
                    if (queue.Count > 0)
                    {
                        next = queue.Dequeue();
                        break;
                    }
                }

                if (next == null)
                    running--;
            }

            next?.Invoke();
        }
    }
}
