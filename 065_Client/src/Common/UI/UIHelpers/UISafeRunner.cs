using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.UI.UIDispatcher;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// WPF work (bitmaps, snapshots) done on thread-pool threads. A WPF object made on such a thread
    /// gives the thread a dispatcher of its own, which is shut down afterwards so the pool thread
    /// carries nothing over to its next job.
    /// </summary>
    public static class UISafeRunner
    {
        public static Task RunAsync(Action action)
        {
            return Task.Run(() =>
            {
                try
                {
                    action();
                }
                finally
                {
                    EnsureSafeThreadPoolAccess(null);
                }
            });
        }

        /// <summary>
        /// On the UI thread (or a thread that is not a pool thread) this does nothing.
        /// </summary>
        public static void EnsureSafeThreadPoolAccess(this IDispatcherService dispatcherService)
        {
            if (dispatcherService?.CheckAccess() == true || !Thread.CurrentThread.IsThreadPoolThread)
            {
                return;
            }

            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher != null && !dispatcher.HasShutdownStarted)
            {
                dispatcher.InvokeShutdown();
            }
        }
    }
}
