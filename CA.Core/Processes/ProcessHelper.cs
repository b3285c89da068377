using System;
using System.ComponentModel;
using System.Diagnostics;
using Telvonex.Core.Logging;

namespace CA.Core.Processes
{
    /// <summary>Runs programs to their end and ends running ones.</summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Runs the program without a window and waits for it; returns its exit code. runAsAdministrator starts it
        /// through the shell with the "runas" verb (the user is asked to elevate).
        /// </summary>
        public static int Exec(string fileName, string arguments, bool runAsAdministrator = false)
        {
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = runAsAdministrator,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            if (runAsAdministrator)
                startInfo.Verb = "runas";

            Log.Info("Running {0} {1}", fileName, arguments);
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                Log.Info("{0} exited with {1}", fileName, process.ExitCode);
                return process.ExitCode;
            }
        }

        /// <summary>Kills every process of that name; false when one of them could not be killed.</summary>
        public static bool KillProcess(string processName)
        {
            var allKilled = true;
            foreach (var process in Process.GetProcessesByName(processName))
            {
                using (process)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                        Log.Info("Killed process {0} ({1})", processName, process.Id);
                    }
                    catch (Exception e) when (e is Win32Exception || e is InvalidOperationException)
                    {
                        Log.Warn("Could not kill process {0} ({1}): {2}", processName, process.Id, e.Message);
                        allKilled = false;
                    }
                }
            }

            return allKilled;
        }
    }
}
