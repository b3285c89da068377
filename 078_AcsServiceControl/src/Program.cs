/*
 * Entry point of the service control application. A second launch exits early, and otherwise the
 * program registers settings, configures logging, builds the dependency injection container and
 * runs the WPF App. The order matters. The single-instance check runs before any setup. Settings
 * are registered before locations are read for logging and before the container adds a provider
 * that reads ILocations. Resource cultures are set after the language settings are initialized.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime;
using AcsConfig;
using AcsConfig.ApplicationSettings;
using AcsServiceControl.SingleInstance;
using AcsServiceControl.Data;
using AcsServiceControl.Properties;
using AcsServiceControl.UI;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using Telvonex.UI.Components;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.FeatureToggling;
using CA.Core.Localization;
using CA.Core.Net;
using CA.Core.RegistryAccess;
using CA.Core.Environments;
using log4net;
using ServiceControl;
using ServiceControl.UI;
using ServiceControl.UI.Status;
using ILog = log4net.ILog;
using Log = Telvonex.Core.Logging.Log;
using ServiceControl.Help;
using ServiceControl.Process;

namespace AcsServiceControl
{
    static class Program
    {
        private static IContainer container;
        
        [STAThread]
        static void Main()
        {
            AcsProductInformation productInformation = new AcsProductInformation(TelvonexProductType.ACAS);
            // Debugger.IsAttached is passed as the allow-multiple flag, so under a debugger the
            // single-instance check is skipped. The using declaration disposes the service when
            // Main returns.
            using var singleInstance = new ServiceControlSingleInstanceService(Debugger.IsAttached, productInformation);
            if (singleInstance.IsAnInstanceAlreadyRunning())
            {
                // Returning disposes singleInstance, and its Dispose sets the shared event, which
                // wakes the running instance so it activates itself.
                return;
            }

            DevelopmentFeaturesConfiguration.Apply(Environment.GetCommandLineArgs(), TelvonexProductType.ACAS);

            RegisterSettings();
            var locations = SettingsService.Get<ILocations>();

            LoggingConfigurator.SetupExceptionDecoratorFunc();
            // Loads the log4net template from the configured path, resolves it against the current
            // version's log folder and activates it. Log calls before this point come before this
            // configuration is in place.
            Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", locations.Log4NetConfigPath).Resolve(locations.ServiceControlLogsFolderPathCurrentVersion).Activate();
            Log.Info("Service Control Starting");
            RegistryHelper.Initialize(false);
            ExceptionHandler.ActivateExceptionListeners();
            
            // The container is built after logging is active, so its own log line is written with
            // that configuration.
            container = InitializeDependencyInjection(singleInstance, productInformation);
            container.Resolve<IDispatcherService>().Initialize();

            container.Resolve<ILocalizationService>().InitializeServerLanguageSettings();
            // Both resource sets take the UI culture set up by the language initialization, so
            // strings read later come in that language.
            ServiceControl.Properties.Resources.Culture = Cultures.UICulture;
            Resources.Culture = Cultures.UICulture;
            
            container.Resolve<IApplicationWindowBehaviour>().AllowSetForegroundWindow();
            container.Resolve<IApplicationShutdownService>().Start();
            var app = container.Resolve<App>();
            // The listener is started before Run, so activation signals from later launches reach
            // the app while it runs.
            singleInstance.StartListener(app);
            container.Resolve<IThemeService>().InitTheme(Assembly.GetExecutingAssembly().GetName().Name);
            // Blocks until the application exits, after which singleInstance is disposed and
            // releases the mutex.
            app.Run();
        }

        private static void RegisterSettings()
        {
            SettingsService.Init();
            // This is a separate product information instance from the one in Main. It is
            // registered only with SettingsService, while Main's instance goes into the container.
            IProductInformation productInformation = new AcsProductInformation(TelvonexProductType.ACAS);
            IDatabaseInformation databaseInformation = new AcsDatabaseInformation();
            ILocations acsLocations = AcsConfig.ApplicationSettings.AcsLocationsSelector.GetAcsLocationsType(productInformation);

            SettingsService.Register(productInformation);
            SettingsService.Register(acsLocations);
            SettingsService.Register(databaseInformation);
            SettingsService.Register<IServerAdminSettings>(new AcsConfig.RegistryAccess.ServerRegistryAccessor(productInformation, false));
            SettingsService.Register<IServerDefaultValues>(new AcsConfig.ApplicationSettings.AcsServerDefaultValues(acsLocations));
        }

        private static IContainer InitializeDependencyInjection(ServiceControlSingleInstanceService singleInstanceService, IProductInformation productInformation)
        {
            Log.Info("Initializing AutoFac.");
            var containerBuilder = new ContainerBuilder();
            
            // Keeps these collection types out of the assembly scan below.
            containerBuilder.ExcludedTypes(typeof(IConcurrentObservableCollection<>),typeof(ConcurrentObservableCollection<>));
            
            containerBuilder.RegisterAllTypesInAssemblies("Telvonex.UI", "Telvonex.UI.Components", "CA.Core", "ServiceControl", "AcsConfig", "AcsServiceControl", "DatabaseMaintenance");
            
            // ILocations is resolved through SettingsService, so the container and static callers
            // use the same registered settings.
            containerBuilder.RegisterProvider(SettingsService.Get<ILocations>);
            containerBuilder.RegisterAsSingleInstance<IServiceControlSingleInstanceService>(singleInstanceService);
            containerBuilder.RegisterAsSingleInstance<AcsServiceControlConfiguration>();
            containerBuilder.RegisterAsSingleInstance<ThemeSelectorService>();

            // The shutdown service is created once, and the provider closure always returns that
            // same instance.
            ApplicationShutdownService shutdownService = new ApplicationShutdownService(AcsIpcInfo.GlobalServiceControlShutdownEventName);
            containerBuilder.RegisterProvider<IApplicationShutdownService>(() => shutdownService);

            containerBuilder.Register<AcsServerStatusEventConfig>();
            
            containerBuilder.RegisterAsSingleInstance<IProductInformation>(productInformation);
           
            return containerBuilder.Build();
        }
    }
}
