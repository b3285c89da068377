/*
 * Process entry point that prepares process-wide settings and logging, then runs the server either
 * interactively or as a Windows service. The order of steps matters. The redirection trust policy
 * is attempted first, and only on Windows. Settings are registered before logging because the
 * default log folder comes from ILocations. Development features are applied before either mode
 * builds the server. Console mode is chosen when the process is interactive or startAsConsoleApp
 * is given.
 */
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Logging;
using CA.Core.Security;
using CA.Core.Telemetering;
using Server.Services.CommandLine;
using Server.VideoSourceHandling.Recording;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using static System.Environment;
using TelvonexRemotingCommon = Telvonex.Remoting.Common;
using Log = Telvonex.Core.Logging.Log;

namespace AcsService
{
    internal static class Program
    {
        /// <summary>
        /// Assigned at the start of Main and then read by RegisterSettings, ActivateLogging and
        /// ShouldStartConsoleMode, so none of them may run earlier.
        /// </summary>
        private static CommandLineService commandLineService;

        private static void Main()
        {
            var redirectionTrustPolicyEnabled = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The outcome is only recorded here, because the warning below cannot be logged
                // until ActivateLogging has run.
                if (NativeMethods.EnableRedirectionTrustPolicy())
                {
                    redirectionTrustPolicyEnabled = true;
                }
            }

            var productInformation = new AcsConfig.ApplicationSettings.AcsProductInformation(CA.Core.TelvonexProductType.ACS);
            commandLineService = new CommandLineService(productInformation);

            RegisterSettings(productInformation);
            ActivateLogging();

            if (!redirectionTrustPolicyEnabled)
            {
                global::Telvonex.Core.Logging.Log.Warn("RedirectionTrustPolicy is not enabled.");
            }

            DevelopmentFeaturesConfiguration.Apply(GetCommandLineArgs(), CA.Core.TelvonexProductType.ACS);
            // Copies the flag into the remoting library's own setting after Apply has set it.
            TelvonexRemotingCommon.DevelopmentFeatures.EnableDeserializationWhitelist = DevelopmentFeatures.EnableDeserializationWhitelist;

            if (ShouldStartConsoleMode())
            {
                Log.Info("Preparing to run in Console mode");
                var consoleMode = new ConsoleMode(commandLineService);
                consoleMode.Run();
            }
            else
            {
                Log.Info("Preparing to run in Service mode");
                ServiceBase.Run(new Service());
            }
        }

        private static void RegisterSettings(IProductInformation productInformation)
        {
            SettingsService.Init();
            SettingsService.Register(productInformation);

            // Both command-line paths are passed through as TryGetOptionArg returns them, and the
            // selector picks the locations type from them.
            var locationsType = AcsConfig.ApplicationSettings.AcsLocationsSelector.GetAcsLocationsType(productInformation,
                commandLineService.TryGetOptionArg("customDataPath"),
                commandLineService.TryGetOptionArg("customComponentInstallationPath"));

            SettingsService.Register(locationsType);
            SettingsService.Register<IServerAdminSettings>(new AcsConfig.RegistryAccess.ServerRegistryAccessor(productInformation, true));
            // The default values are built from the same locations type registered just above.
            SettingsService.Register<IServerDefaultValues>(new AcsConfig.ApplicationSettings.AcsServerDefaultValues(locationsType));
            SettingsService.Register<IRecordingStorageDefaultSettings>(new RecordingRelatedConfiguration());
            SettingsService.Register<Server.Common.ExternalApi.Common.IExternalApiSettings>(new Server.Common.ExternalApi.Common.Private.ExternalApiSettings());
        }

        private static void ActivateLogging()
        {
            // A redirectServerLogs value replaces the logs folder from the locations settings.
            if (commandLineService.HasArgument("redirectServerLogs"))
            {
                DebugLogStartup.ActivateLogging(commandLineService.GetOptionArg("redirectServerLogs"));
            }
            else
            {
                DebugLogStartup.ActivateLogging(SettingsService.Get<ILocations>().ServerLogsFolderPathCurrentVersion);
            }
        }

        private static bool ShouldStartConsoleMode()
        {
            // UserInteractive is false when the service control manager starts the process, so
            // service mode runs only in that case and only without startAsConsoleApp.
            return UserInteractive || commandLineService.IsDefined("startAsConsoleApp");
        }
    }
}
