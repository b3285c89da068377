using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace CA.Core.Diagnostics
{
    /// <summary>Process-wide listeners that put unhandled and unobserved exceptions into the log.</summary>
    public static class ExceptionHandler
    {
        private static readonly object SyncRoot = new object();
        private static bool unhandledListening;
        private static bool unobservedListening;
        private static bool fatalListening;

        /// <summary>Logs unhandled exceptions of the process and exceptions of tasks nobody observed.</summary>
        public static void ActivateExceptionListeners()
        {
            LogUnhandledExceptions();
            LogUnobservedTaskExceptions();
        }

        public static void LogUnhandledExceptions()
        {
            lock (SyncRoot)
            {
                if (unhandledListening)
                    return;
                unhandledListening = true;
            }

            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                Log.Fatal("Unhandled exception (terminating: {0}): {1}", e.IsTerminating, e.ExceptionObject);
        }

        public static void LogUnobservedTaskExceptions()
        {
            lock (SyncRoot)
            {
                if (unobservedListening)
                    return;
                unobservedListening = true;
            }

            TaskScheduler.UnobservedTaskException += (sender, e) =>
                Log.Error("Unobserved task exception: {0}", e.Exception);
        }

        /// <summary>Logs exceptions that end the process (first chance of the fatal kinds) before it goes down.</summary>
        public static void ActivateFatalExceptionListener()
        {
            lock (SyncRoot)
            {
                if (fatalListening)
                    return;
                fatalListening = true;
            }

            AppDomain.CurrentDomain.FirstChanceException += (sender, e) =>
            {
                if (e.Exception.IsFatal())
                    Log.Fatal("Fatal exception: {0}", e.Exception);
            };
        }
    }
}
