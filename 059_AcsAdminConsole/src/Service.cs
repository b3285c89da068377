/*
 * Starts, stops and restarts the Windows service whose name equals the product name registered in
 * SettingsService, finding it anew on each lookup by enumerating all installed services. Restart
 * stops the service, polls its status until it reports Stopped or a poll limit passes, then starts
 * it.
 */
using System;
using System.ComponentModel;                   //Win32Exception
using System.ServiceProcess;
using System.Threading;
using CA.Core.ApplicationSettings;
using CA.Core.ServerProcess;
using Telvonex.Core.Logging;

namespace AcsAdminConsole
{
    /// <summary>
    /// Class that provides start/stop commands for the server's windows service.
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// Together these give the restart poll limit: 30 s divided by 200 ms is 150 polls.
        /// </summary>
        static TimeSpan maxWaitForStoppingService = TimeSpan.FromSeconds(30);
        static TimeSpan pollIntervalStopping      = TimeSpan.FromMilliseconds(200);

        public static ServiceController AcsService
        {
            get
            {
                // The name comparison is exact and case-sensitive, and null is returned when no
                // service matches.
                var services = ServiceController.GetServices();

                foreach(var service in services)
                    if(service.ServiceName == SettingsService.Get<IProductInformation>().ProductName)
                        return service;
                
                return null;
            }
        }

        public static bool Start()
        {
            try
            {
                var service = AcsService;
                if (service == null)
                {
                    return false;
                }
                service.Start();
                return true;
            }
            catch (InvalidOperationException e)
            {
				Log.Warn("Error when starting service. {0}", e);
                return false;
            }
            catch (Win32Exception e)
            {
				Log.Warn("Error when starting service. {0}", e);
				return false;
            }
        }

	    public static bool Stop()
	    {
	        var service = AcsService;
	        return service != null && ServiceHelper.StopService(service);
	    }

		public static bool Restart()
		{
			if (!Stop())
			{
				return false;
			}
			// Holds a number of polls: 30 s / 200 ms = 150; because cnt is compared before it is
			// incremented, false is returned after the 152nd sleep, about 30.4 s.
			long waitTimeMs = maxWaitForStoppingService.Ticks / pollIntervalStopping.Ticks;
			int  cnt        = 0;
			while(AcsService.Status != ServiceControllerStatus.Stopped)
			{
				Thread.Sleep(pollIntervalStopping);
				if(cnt++ > waitTimeMs)
				{
					return false;
				}
			}

			return Start();
		}
    }
}
