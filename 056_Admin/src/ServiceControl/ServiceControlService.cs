/*
 * Starts, stops and reports on the Windows service whose service name equals the product name
 * supplied by IProductInformation. Each member looks the service up again by listing the installed
 * services, so nothing is cached between calls. A missing service is logged and treated as not
 * running or as a failed start or stop. The blocking status waits run inside Task.Run, and a wait
 * that times out turns into a false result rather than an exception.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using Telvonex.Core.Logging;

namespace Admin.ServiceControl
{
    public class ServiceControlService : IServiceControlService
    {
        private readonly IProductInformation productInformation;

        public ServiceControlService(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        public bool IsServiceRunning
        {
            get
            {
                // The lookup runs on every read, so the answer follows the current installation.
                var service = GetService(this.productInformation.ProductName);
                if (service == null)
                {
                    Log.Warn("Can't find the service");
                    return false;
                }

                // A service that is still starting counts as running.
                return service.Status == ServiceControllerStatus.Running || service.Status == ServiceControllerStatus.StartPending;
            }
        }

        public async Task<bool> StopServiceAsync(TimeSpan timeout)
        {
            var service = GetService(this.productInformation.ProductName);
            if (service == null)
            {
                Log.Warn("Can't find the service");
                return false;
            }

            // WaitForStatus blocks its thread, so the waiting is moved to the thread pool.
            return await Task.Run(() =>
            {
                // A starting service is first waited to Running before Stop is issued. If that
                // wait times out, the method returns false without trying to stop.
                if (service.Status == ServiceControllerStatus.StartPending)
                {
                    try
                    {
                        Log.Info("Waiting for the service to start.");
                        service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                        Log.Info("The service reporting running state.");
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                        return false;
                    }
                }

                // Stop is skipped when the service is already stopped or stopping, so an already
                // stopped service falls straight through to a wait that returns true.
                if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                {
                    Log.Info("Stopping the service.");
                    service.Stop();
                }

                try
                {
                    Log.Info("Waiting for the service to stop.");
                    // This wait gets its own full timeout, so a start-then-stop path can take up
                    // to twice the timeout. For example, a 30 s timeout can take up to 60 s.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    Log.Info("The service reporting stopped state.");
                    return true;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    return false;
                }
            });
        }

        public async Task<bool> StartServiceAsync(TimeSpan timeout)
        {
            var service = GetService(this.productInformation.ProductName);
            if (service == null)
            {
                Log.Warn("Can't find the service");
                return false;
            }

            return await Task.Run(() =>
            {
                Log.Info("Starting the service.");
                // Start is issued whatever the current status is. Only a timeout from the wait
                // below is caught, so an exception thrown by Start reaches the awaiting caller.
                service.Start();
                try
                {
                    Log.Info("Waiting for the service start.");
                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    Log.Info("The service reporting running state.");

                    return true;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    return false;
                }
            });
        }

        private static ServiceController GetService(string serviceName)
        {
            Log.Debug("Getting the service");
            // The name must match exactly, ordinal and case-sensitive. The result is null when no
            // installed service has that name.
            return ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == serviceName);
        }
    }
}
