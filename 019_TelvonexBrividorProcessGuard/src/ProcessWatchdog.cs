/*
 * Ties the lifetime of a set of registered processes to one monitored process. Once Initialize
 * subscribes to the monitored process's exit, that exit kills every registered process still
 * running and ends the current program. Callers poll HasRegisteredProcessesTerminated to notice
 * the registered processes ending on their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Telvonex.Brividor.ProcessGuard
{
    class ProcessWatchdog
    {
        public Process MonitoredProcess { get; set; }
        public List<Process> ProcessesToKill { get; set; } = new List<Process>();

        public void Initialize()
        {
            Console.WriteLine($"Monitoring process: {MonitoredProcess.ProcessName}" +
                               $"({MonitoredProcess.Id}). " +
                               $"On termination the following processes will be killed: " +
                               $"{string.Join(", ", ProcessesToKill.Select(i => i.ProcessName + $"({i.Id})"))}");

            // Exited is raised only when EnableRaisingEvents is true, so this must be set for the
            // handler to fire.
            MonitoredProcess.EnableRaisingEvents = true;
            MonitoredProcess.Exited += MonitoredProcessOnExited;
        }

        public bool HasRegisteredProcessesTerminated()
        {
            // True for an empty list, since All holds vacuously.
            return ProcessesToKill.All(p => p.HasExited);
        }

        private void MonitoredProcessOnExited(object sender, EventArgs eventArgs)
        {
            var monitoredProcess = (Process)sender;
            Console.WriteLine($"Monitored process: {monitoredProcess.ProcessName} " +
                              $"({monitoredProcess.Id}) " + "terminated. Killing registered processes.");

            foreach (var processToKill in ProcessesToKill)
            {
                if (!processToKill.HasExited)
                {
                    processToKill.Kill();
                }
            }

            // Ends the whole program, including any polling loop in the caller.
            Environment.Exit(0);
        }
    }
}
