using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>Runs work on a thread of its own (TaskCreationOptions.LongRunning) instead of the pool.</summary>
    public static class LongRunningTask
    {
        public static Task Run(Action action, CancellationToken ct = default)
        {
            return Task.Factory.StartNew(action, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public static Task<T> Run<T>(Func<T> function, CancellationToken ct = default)
        {
            return Task.Factory.StartNew(function, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public static Task Run(Func<Task> function, CancellationToken ct = default)
        {
            return Task.Factory.StartNew(function, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
        }

        public static Task<T> Run<T>(Func<Task<T>> function, CancellationToken ct = default)
        {
            return Task.Factory.StartNew(function, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
        }
    }
}
