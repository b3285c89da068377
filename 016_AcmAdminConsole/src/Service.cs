/*
 * Starts, stops and restarts the Windows service whose name matches the product name from the
 * settings service. AcmService scans all installed services on each access and returns null when
 * none matches. Start logs its failures and returns false, Stop hands off to ServiceHelper, and
 * Restart chains the two.
 */
using System;
using System.ServiceProcess;
using CA.Core.ApplicationSettings;
using CA.Core.ServerProcess;

namespace AcmAdminConsole
{
    public static class Service
    {
        public static ServiceController AcmService
        {
            get
            {
                foreach (var controller in ServiceController.GetServices())
                {
                    // The match is exact, case-sensitive string equality.
                    if (controller.ServiceName == SettingsService.Get<IProductInformation>().ProductName)
                        return controller;
                }

                return null;
            }
        }

        public static bool Start()
        {
            try
            {
                var service = AcmService;
                if (service == null)
                    return false;

                // ServiceController.Start only sends the start request; it does not wait for the
                // service to reach Running.
                service.Start();
                return true;
            }
            catch (InvalidOperationException e)
            {
                Telvonex.Core.Logging.Log.Warn("Error when starting service. {0}", e);
                return false;
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Telvonex.Core.Logging.Log.Warn("Error when starting service. {0}", e);
                return false;
            }
        }

        public static bool Stop()
        {
            // A missing service counts as a failed stop, as it does for Start.
            var service = AcmService;
            return service != null && ServiceHelper.StopService(service);
        }

        public static bool Restart()
        {
            if (!Stop())
                return false;

            return Start();
        }
    }
}
