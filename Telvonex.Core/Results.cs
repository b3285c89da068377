namespace Telvonex.Core
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Posts each value to the synchronization context that created this object (the UI thread for a view
    /// model), or to the thread pool when there is none.
    /// </summary>
    public class Results<T> : IResults<T>
    {
        private readonly object sync = new object();
        private readonly Action<T> handler;
        private readonly SynchronizationContext context;
        private int pending;
        private TaskCompletionSource<bool> allHandled = CreateCompleted();

        public Results(Action<T> handler)
        {
            this.handler = handler;
            context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        public void Post(T value)
        {
            lock (sync)
            {
                if (pending++ == 0)
                {
                    allHandled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                }
            }

            context.Post(_ => Handle(value), null);
        }

        public Task WhenPostedAsync(CancellationToken ct)
        {
            Task task;
            lock (sync)
            {
                task = allHandled.Task;
            }

            return task.IsCompleted || !ct.CanBeCanceled ? task : Task.WhenAny(task, Task.Delay(Timeout.Infinite, ct)).Unwrap();
        }

        private void Handle(T value)
        {
            try
            {
                handler?.Invoke(value);
            }
            finally
            {
                lock (sync)
                {
                    if (--pending == 0)
                    {
                        allHandled.TrySetResult(true);
                    }
                }
            }
        }

        private static TaskCompletionSource<bool> CreateCompleted()
        {
            var completed = new TaskCompletionSource<bool>();
            completed.SetResult(true);
            return completed;
        }
    }
}
