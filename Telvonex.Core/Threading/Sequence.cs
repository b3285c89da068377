using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>Runs asynchronous work over the items of a sequence.</summary>
    public static class Sequence
    {
        /// <summary>
        /// Runs the action for every item, at most maxConcurrency at once, in the order of the items; ends when all have
        /// ended. Items not yet started when the token is cancelled are not started. The first failure is thrown.
        /// </summary>
        public static async Task ForeachAsync<T>(IEnumerable<T> items, int maxConcurrency, Func<T, Task> action, CancellationToken ct)
        {
            var throttler = new TaskThrottler(Math.Max(1, maxConcurrency));
            var tasks = new List<Task>();
            foreach (var item in items)
            {
                tasks.Add(throttler.Run(() => action(item), ct));
            }

            await Task.WhenAll(tasks).ConfigureAwait(false);
        }
    }
}
