/*
 * Asks a running admin or client application to shut down by signalling its named global event. It
 * then waits up to 30 seconds, checking once a second, for processes with the given name to
 * disappear, and kills any that remain.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using AcmConfig.ApplicationSettings;

namespace AcmSetupActions
{
    static class RemoteCommands
    {
        internal static void CloseAcmAdmin()
        {
            SetEvent(AcmIpcInfo.GlobalAdminShutdownEventName);
            WaitForTermination("AdmAdmin");
        }

        internal static void CloseFensaRia()
        {
            SetEvent(AcmIpcInfo.GlobalClientShutdownEventName);
            WaitForTermination("AdmClient");
        }

        private static void SetEvent(string eventName)
        {
            // If no application has created the event, nothing is signalled and only the
            // wait-and-kill step applies.
            if (EventWaitHandle.TryOpenExisting(eventName, out var mre))
            {
                mre.Set();
            }
        }

        private static void WaitForTermination(string processName)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed < TimeSpan.FromSeconds(30))
            {
                if (!Process.GetProcessesByName(processName).Any())
                {
                    return;
                }
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            // Kill failures are swallowed so that one stubborn process does not stop the rest from
            // being killed.
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (InvalidOperationException) { }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                }
            }
        }
    }
}
