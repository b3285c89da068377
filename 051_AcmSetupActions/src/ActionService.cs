/*
 * Manages the Windows service whose name is the registered product name, and can force-kill a
 * process by its executable path. `ServerService` looks the controller up again on every access,
 * so each operation sees the current installation state. `Stop` falls back to `KillProcess` when
 * the service will not stop, and `Uninstall` calls `Stop` before removing the service. `Install`
 * uses `ManagedInstallerClass` and can then set recovery actions for the same product-named
 * service. Each method reports a bool, which `ActionHandler` maps to an exit code.
 */
using Telvonex.Core.Logging;
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.IO;
using CA.Core.ApplicationSettings;
using CA.Core.ServerProcess;

namespace AcmSetupActions
{
    /// <summary>
    /// Class for handling Start, Stop, Uninstall and Install of service
    /// </summary>
    public static class ActionService
    {
        /// <summary>
        /// Gets the ACM Service
        /// </summary>
        private static ServiceController ServerService => ServiceHelper.GetService(SettingsService.Get<IProductInformation>().ProductName);

        public static bool Start()
        {
            // The property is read once into a local, so the null check and `Start` act on the
            // same controller.
            var service = ServerService;
            if (service == null)
            {
                return false;
            }

            try
            {
                // `ServiceController.Start` sends the start request without waiting for the
                // Running status, so true means the request was accepted. Only
                // `InvalidOperationException` is turned into false here.
                service.Start();
            }
            catch (InvalidOperationException e)
            {
                Log.Error("Error when starting Camera Management service. {0}", e);
                return false;
            }

            Log.Info("Camera Management service successfully started");
            return true;
        }

        public static bool Stop(string servicePath)
        {
            // `servicePath` may be null when no path was given on the command line.
            Log.Info("Stopping {0} ...", servicePath);

            var service = ServerService;
            if (service == null)
            {
                Log.Info("ServerService is null");
                return false;
            }

            // This might fail if the service is in an "unstoppable" state.
            // Therefore continue even if we where unable to stop the service.
            // If we're unable to stop the service it doesn't (necessarily) mean 
            // that the original process isn't running, which the next call to KillProcess will assure.
            if (!ServiceHelper.StopService(service) && servicePath != null)
            {
                // The kill result is not consulted; the method goes on to report success either
                // way.
                KillProcess(servicePath);
            }

            Log.Info("Stopped {0}", servicePath);
            // True is returned whenever the service exists, whatever the outcome of the stop or
            // kill. False comes only from a missing service.
            return true;
        }

        public static bool Install(string servicePath, bool setRecoveryActions)
        {
            Log.Info("Installing service - " + servicePath);

            try
            {
                // Passing just the assembly path runs its installers, as installutil does;
                // `Uninstall` passes "/u" to reverse this.
                ManagedInstallerClass.InstallHelper(new[] { servicePath });

                if (setRecoveryActions)
                {
                    Log.Info("Setting recovery actions");
                    // Recovery actions are set after installation and target the service by the
                    // same product name that `ServerService` looks up.
                    RecoveryActions.Set(
                        RecoveryActions.Restart,
                        RecoveryActions.Restart,
                        RecoveryActions.None,
                        SettingsService.Get<IProductInformation>().ProductName);
                }
            }
            catch (InvalidOperationException e)
            {
                // Only `InvalidOperationException` becomes false here; other exceptions reach the
                // catch in `Main`, which returns 1.
                Log.Error("Install server failed. {0}", e);
                return false;
            }

            Log.Info("Service successfully installed");
            return true;
        }

        public static bool Uninstall(string servicePath)
        {
            Log.Info("Uninstalling service - " + servicePath);

            // The service is stopped and its process is killed if needed before uninstalling. The
            // result is ignored, so uninstalling is attempted regardless.
            Stop(servicePath);

            try
            {
                ManagedInstallerClass.InstallHelper(new[] { "/u", servicePath });
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal exceptions of any type become false here, a broader catch than the one
                // in `Install`.
                Log.Error("Uninstall server failed. {0}", ex);
                return false;
            }

            Log.Info("Service successfully uninstalled");
            return true;
        }

        /// <summary>
        /// Kills the process specified
        /// </summary>
        /// <param name="path">Path to process</param>
        /// <returns>True if successful, false if not</returns>
        public static bool KillProcess(string path)
        {
            try
            {
                // Candidates are found by file name without extension (for example, "Srv" for
                // ...\Srv.exe). They are then filtered by full path, compared upper-case
                // invariant, so a same-named executable in another folder is left running.
                string processName = Path.GetFileNameWithoutExtension(path);
                var file = new FileInfo(path);

                foreach (Process proc in Process.GetProcessesByName(processName))
                {
                    // Reading `MainModule` can throw for some processes; such an exception leaves
                    // the whole method through the outer catch with false.
                    if (proc.MainModule.FileName.ToUpperInvariant().Equals(file.FullName.ToUpperInvariant()))
                    {
                        Log.Info("Kill process: {0} with Id: {1}", processName, proc.Id);

                        var attempts = 5;
                        // The loop runs attempts + 1 times: up to six kill calls, each followed by
                        // a wait of up to 5 seconds.
                        for (int i = 0; i < attempts + 1; i++)
                        {
                            Log.Info("Trying to kill attempt {0} of {1}", i + 1, attempts);

                            try
                            {
                                proc.Kill();
                            }
                            catch (InvalidOperationException)
                            {
                                // `Kill` throws `InvalidOperationException` when the process has
                                // already exited, and that case counts as success.
                                return true;
                            }

                            Log.Info("Waiting for process to stop");
                            proc.WaitForExit(5 * 1000);

                            Log.Info("Waited for process to stop.");

                            Log.Info("Checking if the process is killed.");

                            // This is true while any process with the same Id is still listed,
                            // meaning the target is still running, so the loop tries again.
                            bool isKilled = Process.GetProcesses().Any(p => p.Id == proc.Id);

                            if (isKilled)
                            {
                                Log.Info("Unable to kill the process.");
                            }
                            else
                            {
                                Log.Info("The process is killed.");
                                return true;
                            }
                        }

                        // Every attempt left the process running. Because of this return, only the
                        // first process whose path matches is ever handled.
                        return false;
                    }
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error("Error when killing process: {0}, Exception: {1}", path, ex.ToString());
                return false;
            }

            // Reached when no running process matched the path; having nothing to kill counts as
            // success.
            return true;
        }
    }
}
