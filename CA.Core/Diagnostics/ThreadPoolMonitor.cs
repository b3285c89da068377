using System;
using System.Threading;
using Telvonex.Core.Logging;

namespace CA.Core.Diagnostics
{
    /// <summary>
    /// Watches the thread pool once a second. When the busy worker threads reach the pool's minimum (beyond it
    /// the pool adds threads only slowly, so queued work waits) a warning is logged, and a line again when it
    /// recovers.
    /// </summary>
    public sealed class ThreadPoolMonitor : IDisposable
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);
        private Timer timer;
        private bool starved;

        public void Start()
        {
            timer = timer ?? new Timer(_ => Check(), null, Interval, Interval);
        }

        public void Dispose()
        {
            timer?.Dispose();
            timer = null;
        }

        private void Check()
        {
            ThreadPool.GetAvailableThreads(out var availableWorkers, out _);
            ThreadPool.GetMaxThreads(out var maxWorkers, out _);
            ThreadPool.GetMinThreads(out var minWorkers, out _);
            var busyWorkers = maxWorkers - availableWorkers;

            if (!starved && busyWorkers >= minWorkers)
            {
                starved = true;
                Log.Warn("Thread pool starving: {0} worker threads busy, minimum {1}", busyWorkers, minWorkers);
            }
            else if (starved && busyWorkers < minWorkers)
            {
                starved = false;
                Log.Info("Thread pool recovered: {0} worker threads busy", busyWorkers);
            }
        }
    }
}
