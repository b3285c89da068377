/*
 * Controls the product's Windows service: it checks whether the service is running, stops it, and
 * starts it with a timeout. Each of the three looks the service up by name through ServiceHelper,
 * logs a warning and returns false when no service is found, and disposes the controller when it
 * is done. The running check and the start always use the product name from IProductInformation.
 * Stopping switches to the database service name from IDatabaseInformation when the PostgreSql
 * development feature is on. Stop and start work runs on the thread pool through Task.Run so
 * callers can await it.
 */
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.ServerProcess;
using System.ServiceProcess;

namespace ServiceControl.Service
{
    public class ServiceControlService : IServiceControlService
    {
        private readonly IProductInformation productInformation;
        private readonly IDatabaseInformation databaseInformation;

        public ServiceControlService(IProductInformation productInformation, IDatabaseInformation databaseInformation)
        {
            this.productInformation = productInformation;
            this.databaseInformation = databaseInformation;
        }

        public bool IsServiceRunning
        {
            get
            {
                using var service = ServiceHelper.GetService(productInformation.ProductName);
                if (service == default)
                {
                    Log.Warn("Can't find the service");
                    return false;
                }

                // A service that is still starting counts as running, so callers see true before
                // it reaches Running.
                return service.Status == ServiceControllerStatus.Running || service.Status == ServiceControllerStatus.StartPending;
            }
        }

        /// <summary>
        /// Stops the product service, or the database service when PostgreSql is enabled.
        /// </summary>
        public async Task<bool> StopServiceAsync()
        {
            var serviceName = productInformation.ProductName;
            if (DevelopmentFeatures.PostgreSql)
            {                
                // With PostgreSql enabled, only the database service is stopped, not the product
                // service.
                serviceName = databaseInformation.DatabaseServiceName;
            }

            using var service = ServiceHelper.GetService(serviceName);
            if (service == default)
            {
                Log.Warn("Can't find the service");
                return false;
            }

            // The using declaration disposes the controller when the method returns, which happens
            // only after the awaited stop completes, so the controller is still valid inside the
            // lambda.
            return await Task.Run(() => ServiceHelper.StopService(service));
        }

        /// <summary>
        /// Starts the service and waits until it is running.
        /// </summary>
        public async Task<bool> StartServiceAsync(TimeSpan timeout)
        {
            using var service = ServiceHelper.GetService(productInformation.ProductName);
            if (service == default)
            {
                Log.Warn("Can't find the service");
                return false;
            }

            return await Task.Run(() =>
            {
                Log.Info("Starting the service.");
                service.Start();

                try
                {
                    Log.Info("Waiting for the service start.");
                    // This blocks for up to the timeout. A timeout surfaces as TimeoutException
                    // and becomes false, but an exception from Start is thrown before the try and
                    // reaches the caller.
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
    }
}
