/*
 * Holds back license splashes while other work is in progress. Each CreateNonNaggingScope call
 * increments a counter and, if the previous wait has finished, replaces the shared completion
 * source with a pending one. When a scope's task completes, a continuation decrements the counter
 * and, at zero, completes the source. WaitForNaggingAsync finishes when that source completes or
 * the time limit passes, whichever comes first.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.LicenseHandling.Private
{
    [SingleInstance]
    internal class LicenseNaggingService : ILicenseNaggingService
    {
        private static int counter;

        private readonly object syncObject = new object();
        /// <summary>
        /// Completed means no scope is open. RunContinuationsAsynchronously keeps waiters'
        /// continuations from running inline on the thread that completes it.
        /// </summary>
        private TaskCompletionSource<bool> nonNaggingTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Starts completed, so a wait before any scope exists returns immediately.
        /// </summary>
        public LicenseNaggingService()
        {
            this.nonNaggingTcs.TrySetResult(true);
        }

        public Task WaitForNaggingAsync(TimeSpan maxWaitingTime)
        {
            // TimeSpan.MaxValue and TimeSpan.MinValue are rejected before Task.Delay is created.
            Parameter.Requires(maxWaitingTime != TimeSpan.MaxValue);
            Parameter.Requires(maxWaitingTime != TimeSpan.MinValue);

            Task scopeTask;
            lock (this.syncObject)
            {
                // Reads the current source under the lock, because CreateNonNaggingScope may
                // replace it concurrently.
                scopeTask = this.nonNaggingTcs.Task;
            }

            var timeDelay = Task.Delay(maxWaitingTime);

            // The task returned by WhenAny never faults and does not show which task finished
            // first. A timeout and the closing of the last scope look the same to the caller.
            return Task.WhenAny(scopeTask, timeDelay);
        }

        public IDisposable CreateNonNaggingScope()
        {
            lock (this.syncObject)
            {
                // A new source is created only when the previous one has completed. Overlapping
                // scopes therefore share one pending source, and waiters are released only when
                // all of them have closed.
                if (this.nonNaggingTcs.Task.IsCompleted)
                {
                    this.nonNaggingTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                }

                counter++;
            }

            var scopeTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // Runs once the scope's task completes, including with an error, which is logged. For
            // example, with two scopes open the counter goes from 2 to 1 and waiters stay blocked;
            // from 1 to 0 it releases them.
            scopeTcs.Task.ContinueWith(
                task =>
                {
                    if (task.Exception != null)
                    {
                        Log.Warn("NaggingScope generated an error: {0}", task.Exception);
                    }

                    TaskCompletionSource<bool> toBeSet = null;
                    lock (this.syncObject)
                    {
                        counter--;
                        if (counter == 0)
                        {
                            toBeSet = this.nonNaggingTcs;
                        }
                    }

                    // Completed outside the lock. TrySetResult tolerates a source that is already
                    // completed.
                    toBeSet?.TrySetResult(true);
                }).CrashOnFaulted();

            return new NonNaggingScope(scopeTcs);
        }
    }
}
