/*
 * Asks the service control process and the client process to exit, then makes sure they are gone.
 * Each close sets a named global shutdown event, doing nothing if no such event exists.
 * WaitForTermination then polls for processes with the given name once a second for up to 30
 * seconds and kills any that are still running.
 */
using AcsConfig.ApplicationSettings;
using Telvonex.Core.Logging;
using System;
using System.Diagnostics;
using System.Threading;

namespace SetupActions
{
    static class RemoteCommands
    {
        internal static void CloseAcsServiceControl()
        {
            SetEvent(AcsIpcInfo.GlobalServiceControlShutdownEventName);
            WaitForTermination("AcsServiceControl");
        }

        internal static void CloseAcsClient()
        {
            SetEvent(AcsIpcInfo.GlobalClientShutdownEventName);
            WaitForTermination("AcsClient");
        }

        private static void SetEvent(string eventName)
        {
            if (EventWaitHandle.TryOpenExisting(eventName, out EventWaitHandle acsShutDownEvent))
            {
                acsShutDownEvent.Set();
            }
        }

        private static void WaitForTermination(string processName)
        {
            Stopwatch sw = Stopwatch.StartNew();
            TimeSpan totalTime = TimeSpan.FromSeconds(30);
            TimeSpan sleepTime = TimeSpan.FromSeconds(1);

            while (sw.Elapsed < totalTime)
            {
                if (Process.GetProcessesByName(processName).Length == 0)
                {
                    return;
                }
                Thread.Sleep(sleepTime);
            }

            // After the timeout, every remaining process is killed. Failures, including for a
            // process that has already exited, are ignored, so the caller still returns 0.
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (InvalidOperationException)
                {
                    // Process terminated already.
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                }
            }
        }
    }
}
