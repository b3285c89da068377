/*
 * Entry point for the setup tool. Main registers the settings first, because the log4net template
 * needs the registered locations. It then activates logging into the current version's
 * installation log folder, hooks global exception listeners and builds the dependency container
 * from the listed assemblies. The container supplies a factory that takes the command line and
 * returns an ActionHandler with its injected actions, and that handler's RunAsync result becomes
 * the process exit code. Any exception escaping it is logged as fatal and turns into 1.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using AcsConfig;
using AcsConfig.ApplicationSettings;
using AcsConfig.RegistryAccess;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.FeatureToggling;
using CA.Core.Telemetering;
using DatabaseManagement.Configuration;

namespace SetupActions
{
    internal static class MainApp
    {
        private static readonly string InstallLogFileName = "ACSSetup";
        public static async Task<int> Main(string[] args)
        {
            RegisterSettings();
            var locations = SettingsService.Get<ILocations>();
            var configurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", locations.Log4NetConfigPath);
            configurationTemplate.Resolve(InstallLogFileName, locations.InstallationLogFolderPathCurrentVersion).Activate();

            ExceptionHandler.ActivateExceptionListeners();

            var container = SetupContainer();

            Log.Debug("Perform actions.");
            try
            {
                // Resolving a Func lets the container inject the action interfaces while args is
                // supplied at call time.
                var actionHandlerFactory = container.Resolve<System.Func<string[], ActionHandler>>();
                return await actionHandlerFactory(args).RunAsync();
            }
            catch (System.Exception e)
            {
                Log.Fatal($"An unexpected error occured: {e}");
                return 1;
            }
        }

        private static IContainer SetupContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("CA.Core", "AcsConfig", "DatabaseManagement");
            builder.RegisterAllTypesInAssemblies(nameof(SetupActions));
            return builder.Build();
        }

        private static void RegisterSettings()
        {
            SettingsService.Init();

            var productInfo = new AcsProductInformation(TelvonexProductType.Setup);
            var dynamicPaths = new SetupActionsDynamicPaths();
            // Uses Environment.GetCommandLineArgs, which includes the executable path, rather than
            // Main's args.
            DevelopmentFeaturesConfiguration.Apply(System.Environment.GetCommandLineArgs(), productInfo.TelvonexProductType);
            // Locations is built from productInfo, so productInfo must exist first. The settings
            // registered here are what SettingsService.Get returns elsewhere.
            var locations = new AcsLocations(productInfo, dynamicPaths);
            SettingsService.Register<IProductInformation>(productInfo);
            SettingsService.Register<ILocations>(locations);
            SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(productInfo, false));
            SettingsService.Register<IServerDefaultValues>(new AcsServerDefaultValues(locations));
        }
    }
}
