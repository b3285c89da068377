using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Runs a filter chain's thread to its end: the task completes when the thread stops, is cancelled when the token
    /// is (the thread is interrupted), and fails when the thread reports an error.
    /// </summary>
    public class FilterChainRunner
    {
        private readonly IFilterThread filterThread;

        public FilterChainRunner(IFilterThread filterThread)
        {
            this.filterThread = filterThread;
        }

        public Task ExecuteAsync(CancellationToken ct)
        {
            return ExecuteAsync(null, ct);
        }

        /// <summary>startedAction runs on the filter thread once both ends of the chain have started.</summary>
        public async Task ExecuteAsync(Action startedAction, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            bool failed = false;

            void OnStarted(object sender, EventArgs e) => startedAction?.Invoke();
            void OnErrorOccurred(object sender, EventArgs e) => failed = true;
            void OnStopped(object sender, EventArgs e)
            {
                if (failed)
                {
                    done.TrySetException(new GeneralMediaException($"Filter thread {filterThread.ThreadName} failed"));
                }
                else if (ct.IsCancellationRequested)
                {
                    done.TrySetCanceled(ct);
                }
                else
                {
                    done.TrySetResult(true);
                }
            }

            filterThread.Started += OnStarted;
            filterThread.ErrorOccurred += OnErrorOccurred;
            filterThread.Stopped += OnStopped;
            try
            {
                using (ct.Register(filterThread.Interrupt))
                {
                    filterThread.Start();
                    await done.Task.ConfigureAwait(false);
                }
            }
            finally
            {
                filterThread.Started -= OnStarted;
                filterThread.ErrorOccurred -= OnErrorOccurred;
                filterThread.Stopped -= OnStopped;
            }
        }
    }
}
