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
            catch (Exception e) when (e is InvalidOperationException or Win32Exception or PlatformNotSupportedException)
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
    }
}
