using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks
{
    public static class TaskEx2
    {
        /// <summary>
        /// A task that has already run to completion.
        /// </summary>
        public static Task FromIsCompleted() => Task.FromResult(true);

        /// <summary>
        /// Starts the work for every item at once and completes when all of it has.
        /// </summary>
        public static Task Parallel<T>(IEnumerable<T> items, Func<T, Task> work) => Task.WhenAll(items.Select(work).ToList());

        /// <summary>
        /// As Parallel, giving every item's result in the items' order.
        /// </summary>
        public static Task<TResult[]> Parallel<T, TResult>(IEnumerable<T> items, Func<T, Task<TResult>> work) => Task.WhenAll(items.Select(work).ToList());
    }
}
