/*
 * Controls the product's Windows service. It finds the service by product name, starts and stops
 * it, installs and uninstalls it through the .NET installer, and forcibly kills a process
 * identified by its executable path. ServerService looks the service up afresh on every access, so
 * each operation works on a new controller. Stop falls back to KillProcess when the graceful stop
 * fails and a path is known, and Uninstall relies on Stop before unregistering. Results are
 * booleans, and errors are logged rather than rethrown.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.ServerProcess;
using CA.Core.Threading;

namespace AcmSetupActions
{
    public static class ActionService
    {
        /// <summary>
        /// Resolves through SettingsService, so product information must be registered before any
        /// member here is used; a null result makes Start and Stop return false.
        /// </summary>
        private static ServiceController ServerService => ServiceHelper.GetService(SettingsService.Get<IProductInformation>().ProductName);

        public static bool Start()
        {
            var service = ServerService;

            if (service == null)
            {
                return false;
            }

            try
            {
                service.Start();
            }
            catch (InvalidOperationException error)
            {
                Log.Error("Error when starting TELVONEX Device Manager service. {0}", error);
                return false;
            }

            Log.Info("TELVONEX Device Manager service successfully started");

            return true;
        }        

        public static bool Stop(string servicePath)
        {
            Log.Info("Stopping {0} ...", servicePath);            

            var service = ServerService;

            if (service == null)
            {
                Log.Info("ServerService is null");
                return false;
            }

            // The result of the kill fallback is not checked; the method returns true whenever the
            // service controller was found.
            if (!ServiceHelper.StopService(service) && servicePath != null)
                KillProcess(servicePath);

            Log.Info("Stopped {0}", servicePath);

            return true;
        }

        public static bool Install(string servicePath, bool setRecoveryActions)
        {
            Log.Info("Installing service - " + servicePath);            

            try
            {
                // InstallHelper runs the installers in the assembly at the given path, in the
                // manner of installutil; the '/u' argument in Uninstall selects uninstall mode.
                ManagedInstallerClass.InstallHelper(new[] { servicePath });

                if (setRecoveryActions)
                {
                    Log.Info("Setting recovery actions");                           
                    // Restart on the first and second failures and take no action on later ones,
                    // applied to the service named by the product name.
                    RecoveryActions.Set(RecoveryActions.Restart, RecoveryActions.Restart, RecoveryActions.None, // First, Second and Subsequent Failures
                        SettingsService.Get<IProductInformation>().ProductName);
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("Install server failed. {0}", ex);
                return false;
            }

            Log.Info("Service successfully installed");            

            return true;
        }

        public static bool Uninstall(string servicePath)
        {
            Log.Info("Uninstalling service - " + servicePath);            

            // Stop's result is ignored, so uninstall is attempted even when the service controller
            // could not be found.
            Stop(servicePath);

            try
            {
                ManagedInstallerClass.InstallHelper(new[] { "/u", servicePath });
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Error("Uninstall server failed. {0}", exception);
                return false;
            }

            Log.Info("Service successfully uninstalled");            

            return true;
        }

		public static bool KillProcess(string path)
		{
			try
			{				
				var applicationName = Path.GetFileNameWithoutExtension(path);
				var file = new FileInfo(path);
				// Candidates are found by file name without extension, then narrowed by comparing
				// the full module path case-insensitively, so a same-named executable in another
				// folder is not killed.
				var processes = Process.GetProcessesByName(applicationName);

				for (int i = 0; i < processes.Length; i++)
				{
					var process = processes[i];

					if (process.MainModule.FileName.Equals(file.FullName, StringComparison.OrdinalIgnoreCase))
					{
						Log.Info("Kill process: {0} with Id: {1}", applicationName, process.Id);

						// Up to six attempts, each waiting at most 5000 ms for exit and then
						// checking the process list by Id; a process that survives all six costs
						// about 30 seconds before false is returned.
						for (int killAttempts = 0; killAttempts < 6; killAttempts++)
						{
							Log.Info("Trying to kill attempt {0} of {1}", killAttempts + 1, 6 - 1);
							try
							{
								process.Kill();
							}
							catch (InvalidOperationException)
							{
								// Ignored because some processes are raising this exception for no reason, but the process is already killed
								return true;
							}

							Log.Info("Waiting for process to stop");
							process.WaitForExit(5000);
							Log.Info("Waited for process to stop.");

							Log.Info("Checking if the process is killed.");
							if (Process.GetProcesses().Any(p => p.Id == process.Id))
							{
								Log.Info("Unable to kill the process.");
							}
							else
							{
								Log.Info("The process is killed.");
								return true;
							}
						}

						return false;
					}
					else
					{
						// on Windows 7 it could stop other processes with the same name
						return true;
					}
				}
			}
			catch (Exception exc) when (exc.IsNotFatal())
			{
				Log.Error("Error when killing process: {0}, Exception: {1}", path, exc.ToString());
				return false;
			}

			return true;
		}
	}
}
