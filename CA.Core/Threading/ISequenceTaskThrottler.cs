using System;
using System.Threading;
using System.Threading.Tasks;

namespace CA.Core.Threading
{
    /// <summary>Runs the given tasks one after another, in the order they were handed in.</summary>
    public interface ISequenceTaskThrottler
    {
        /// <summary>
        /// Starts <paramref name="taskFunction"/> when the tasks handed in before it have finished; the returned task
        /// completes with it. Cancelled before it starts, it is not started.
        /// </summary>
        Task RunAsync(Func<Task> taskFunction, CancellationToken ct = default);
    }
}
