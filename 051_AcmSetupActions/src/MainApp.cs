/*
 * Entry point for the setup actions. It registers the product settings and configures log4net to
 * write the "ACMSetup" log into the installation debug log folder. It then activates the global
 * exception listeners and runs `ActionHandler`. The handler's exit code is returned as is, and any
 * exception escaping it is logged as fatal and turned into 1.
 */
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;
using System;
using System.Runtime.CompilerServices;

namespace AcmSetupActions
{
    public static class MainApp
    {
        private static readonly string InstallLogFileName = "ACMSetup";

        /// <param name="args">
        /// Possible args values:
        /// StartService, StopService, KillAuxiliaryService, InstallService, UninstallService, AutoStart, ExitAdmin, ExitClient, InstallOrUpgradeServerRegistry
        /// </param>
        private static int Main(string[] args)
        {
            // This must come before the log4net setup, because the log folder is read from the
            // `ILocations` registered here.
            RegisterSettings();

            Log4NetConfigurationTemplate
                .GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath)
                .Resolve(InstallLogFileName, SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion)
                .Activate();

            ExceptionHandler.ActivateExceptionListeners();

            try
            {
                return new ActionHandler(args).Run();
            }
            catch (Exception ex)
            {
                Log.Fatal($"An unexpected error occured: {ex}");
                // A literal 1 is returned here rather than an `ExitCode` member.
                return 1;
            }
        }

        private static void RegisterSettings()
        {
            SettingsService.Init();

            // The locations object is built from the product information, and both are registered
            // so that later `SettingsService.Get` calls can find them.
            var productInformation = new AcmConfig.ApplicationSettings.AcmProductInformation();
            var locations = new AcmConfig.ApplicationSettings.AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<ILocations>(locations);
        }

    }
}
