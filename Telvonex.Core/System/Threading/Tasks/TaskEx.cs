using System;
using System.Collections.Generic;

namespace System.Threading.Tasks
{
    /// <summary>Task helpers kept from the .NET 4.0 era (same behaviour as Task.Run/Task.WhenAll).</summary>
    public static class TaskEx
    {
        public static Task<TResult> Run<TResult>(Func<TResult> function)
        {
            return Task.Run(function);
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }

        public static Task WhenAll(IEnumerable<Task> tasks)
        {
            return Task.WhenAll(tasks);
        }

        public static Task<TResult[]> WhenAll<TResult>(IEnumerable<Task<TResult>> tasks)
        {
            return Task.WhenAll(tasks);
        }

        public static Task Run(Action action) => Task.Run(action);

        public static Task Run(Action action, CancellationToken cancellationToken) => Task.Run(action, cancellationToken);

        public static Task Run(Func<Task> function) => Task.Run(function);

        public static Task Run(Func<Task> function, CancellationToken cancellationToken) => Task.Run(function, cancellationToken);

        public static Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken cancellationToken) => Task.Run(function, cancellationToken);

        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function) => Task.Run(function);

        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function, CancellationToken cancellationToken) => Task.Run(function, cancellationToken);

        public static Task Delay(int millisecondsDelay) => Task.Delay(millisecondsDelay);

        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken) => Task.Delay(millisecondsDelay, cancellationToken);

        public static Task Delay(TimeSpan delay) => Task.Delay(delay);

        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken) => Task.Delay(delay, cancellationToken);

        /// <summary>
        /// A task that has already run to completion.
        /// </summary>
        public static Task FromIsCompleted() => Task.FromResult(true);
    }
}
