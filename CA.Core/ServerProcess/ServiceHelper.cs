using System;
using System.ComponentModel;
using System.ServiceProcess;
using Telvonex.Core.Logging;

namespace CA.Core.ServerProcess
{
    /// <summary>
    /// Finds and stops Windows services. A service that is not installed, cannot be reached, or a
    /// machine without the Windows service manager gives null from GetService.
    /// </summary>
    public static class ServiceHelper
    {
        private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(180);

        public static ServiceController GetService(string serviceName)
        {
            ServiceController service = null;
            try
            {
                service = new ServiceController(serviceName);
                // Reading the status is what first asks the service manager.
                _ = service.Status;
                return service;
            }
            catch (Exception e) when (e is InvalidOperationException or Win32Exception or PlatformNotSupportedException or NotImplementedException)
            {
                Log.Debug("Service {0} not found: {1}", serviceName, e.Message);
                service?.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Returns true once the service reports Stopped (at once if it already is), false when it
        /// cannot be stopped or does not stop within three minutes.
        /// </summary>
        public static bool StopService(ServiceController service)
        {
            try
            {
                service.Refresh();
                if (service.Status == ServiceControllerStatus.Stopped)
                    return true;

                if (service.Status != ServiceControllerStatus.StopPending)
                    service.Stop();

                service.WaitForStatus(ServiceControllerStatus.Stopped, StopTimeout);
                return true;
            }
            catch (Exception e) when (e is InvalidOperationException or Win32Exception or System.ServiceProcess.TimeoutException)
            {
                Log.Warn("Stopping service {0} failed: {1}", service.ServiceName, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Kills the process the service runs in (its ProcessId from WMI) and waits for it to end; false when
        /// the process can't be found (e.g. where WMI is not available) or doesn't end within the stop timeout.
        /// </summary>
        public static bool KillService(ServiceController service)
        {
            var processIds = new CA.Core.OS.ManagementObjectQuery<uint>("Win32_Service", "ProcessId").TryGet($"Name = '{service.ServiceName}'");
            if (processIds == null || processIds.Count == 0 || processIds[0] == 0)
            {
                Log.Warn("No process found for service {0}", service.ServiceName);
                return false;
            }

            try
            {
                using (var process = System.Diagnostics.Process.GetProcessById((int)processIds[0]))
                {
                    process.Kill();
                    return process.WaitForExit((int)StopTimeout.TotalMilliseconds);
                }
            }
            catch (Exception e) when (e is ArgumentException or InvalidOperationException or Win32Exception)
            {
                Log.Warn("Killing service {0} failed: {1}", service.ServiceName, e.Message);
                return false;
            }
        }
    }
}
