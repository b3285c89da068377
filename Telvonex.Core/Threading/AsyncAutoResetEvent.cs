using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// An auto-reset event usable across await: Set releases one waiter, or, with none waiting,
    /// lets the next WaitAsync pass at once. Signals do not add up.
    /// </summary>
    public sealed class AsyncAutoResetEvent
    {
        private readonly Queue<TaskCompletionSource<bool>> waiters = new Queue<TaskCompletionSource<bool>>();
        private bool signaled;

        public Task WaitAsync(CancellationToken ct)
        {
            TaskCompletionSource<bool> waiter;
            lock (waiters)
            {
                if (signaled)
                {
                    signaled = false;
                    return Task.CompletedTask;
                }

                waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                waiters.Enqueue(waiter);
            }

            if (ct.CanBeCanceled)
            {
                ct.Register(() => waiter.TrySetCanceled(ct));
            }

            return waiter.Task;
        }

        public void Set()
        {
            lock (waiters)
            {
                // A waiter cancelled meanwhile takes no signal; the next one gets it.
                while (waiters.Count > 0)
                {
                    if (waiters.Dequeue().TrySetResult(true))
                    {
                        return;
                    }
                }

                signaled = true;
            }
        }
    }
}
