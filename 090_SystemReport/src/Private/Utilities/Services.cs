/*
 * Reports whether a Windows service with exactly this name, compared case-sensitively, exists in
 * any state other than Stopped; StartPending and Paused count as running.
 */
namespace SystemReport.Private.Utilities
{
    using System.Linq;
    using System.ServiceProcess;

    internal class Services : IServices
    {
        public bool IsServiceRunning(string serviceName)
        {
            return ServiceController.GetServices()
                .Any(service =>
                    service.ServiceName == serviceName &&
                    service.Status != ServiceControllerStatus.Stopped);
        }
    }
}
