using System.Diagnostics;
using System.Globalization;
using Telvonex.Core.Logging;

namespace CA.Core.ServerProcess
{
    /// <summary>
    /// What the service control manager does when a service fails (first, second and later failures), set
    /// through "sc.exe failure". Restart waits one minute; the failure count resets after a day.
    /// </summary>
    public static class RecoveryActions
    {
        public const string Restart = "restart";
        public const string None = "";

        private const int RestartDelayMilliseconds = 60000;
        private const int ResetPeriodSeconds = 86400;

        /// <summary>Throws InvalidOperationException when sc.exe reports a failure, Win32Exception where there is no sc.exe.</summary>
        public static void Set(string first, string second, string subsequent, string serviceName)
        {
            var actions = string.Join("/", Action(first), Action(second), Action(subsequent));
            var arguments = string.Format(CultureInfo.InvariantCulture, "failure \"{0}\" reset= {1} actions= {2}", serviceName, ResetPeriodSeconds, actions);
            Log.Info("sc.exe {0}", arguments);

            using (var process = Process.Start(new ProcessStartInfo("sc.exe", arguments) { CreateNoWindow = true, UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new System.InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "sc.exe {0} failed with exit code {1}", arguments, process.ExitCode));
            }
        }

        private static string Action(string action)
        {
            return action + "/" + (action == Restart ? RestartDelayMilliseconds : 0).ToString(CultureInfo.InvariantCulture);
        }
    }
}
