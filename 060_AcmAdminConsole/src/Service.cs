namespace AcmAdminConsole
{
    using System;
    using System.Linq;
    using System.ServiceProcess;
    using Telvonex.Core.Logging;
    using CA.Core;
    using CA.Core.ApplicationSettings;
    using CA.Core.ServerProcess;

    /// <summary>
    /// This class is used to interact with the ADM service
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// A property used to access the ADM windows service
        /// </summary>
        public static ServiceController AcmService
        {
            // The service list is searched on every access, so callers each get a fresh
            // ServiceController, or null if no service has the product name.
            get
            {
                return ServiceController.GetServices().FirstOrDefault(service =>
                    service.ServiceName == SettingsService.Get<IProductInformation>().ProductName);
            }
        }

        /// <summary>
        /// Starts the ADM service
        /// </summary>
        /// <returns>True if successful</returns>
        public static bool Start()
        {
            try
            {
                // A missing service makes AcmService null, which counts as a failed start.
                var acmService = AcmService;
                if (acmService == null)
                {
                    return false;
                }

                acmService.Start();
                return true;
            }
            catch (InvalidOperationException e)
            {
                Log.Warn("Error when starting service. {0}", e);
                return false;
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Log.Warn("Error when starting service. {0}", e);
                return false;
            }
        }

        /// <summary>
        /// Stops the ADM service
        /// </summary>
        /// <returns>True if successful</returns>
        public static bool Stop()
        {
            // A missing service counts as a failed stop, as it does for Start.
            var acmService = AcmService;
            return acmService != null && ServiceHelper.StopService(acmService);
        }

        /// <summary>
        /// Restarts the ADM service
        /// </summary>
        /// <returns>True if successful</returns>
        public static bool Restart()
        {
            // Start runs only after a successful stop; a failed stop leaves the service as it was.
            if (!Stop())
            {
                return false;
            }

            return Start();
        }
    }
}
