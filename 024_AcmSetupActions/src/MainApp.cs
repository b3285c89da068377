/*
 * Entry point of the setup-action tool. It registers product settings, configures logging into the
 * installation debug log folder, then runs the requested action and returns its code as the
 * process exit code.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;
using AcmConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;
using CA.Core;
using CA.Core.Environments;
using CA.Core.Diagnostics;

namespace AcmSetupActions
{
    public static class MainApp
    {
        /// <summary>
        /// Log file name resolved into the log4net template for this tool's output.
        /// </summary>
        private static readonly string InstallLogFileName = "ADMSetup";

        /// <summary>
        /// Register settings to SettingsService
        /// </summary>
        private static void RegisterSettings()
        {
            SettingsService.Init();

            var productInformation = new AcmProductInformation(TelvonexProductType.Acm);
            var locations = new AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<ILocations>(locations);
        }

        private static int Main(string[] args)
        {
            // Must run first, because the logging setup below reads ILocations from
            // SettingsService.
            RegisterSettings();

            Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath)
                .Resolve(InstallLogFileName, SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion)
                .Activate();
            
            ExceptionHandler.ActivateExceptionListeners();

            // Any exception that escapes an action is logged as fatal and turned into exit code 1.
            try
            {
                return (new ActionHandler(args)).Run();
            }
            catch (Exception ex)
            {
                Log.Fatal($"An unexpected error occured: {ex}");
                return 1;
            }
        }
    }
}
