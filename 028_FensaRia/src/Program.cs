/*
 * Entry point that enforces a single running instance, shows a splash screen, configures settings
 * and logging, builds the dependency container and runs the WPF application inside it. Settings
 * are registered in the static SettingsService first, because the log configuration and the
 * installed settings provider read locations and product information from it. Once built, the
 * container becomes the global resolver and service locator. Language, registry, shutdown
 * handling, monitors and theme are then initialized, and the application service is handed to App
 * before Run. Run blocks until the application exits; afterwards the container and the instance
 * service are disposed and a stop telemetry event is sent.
 */
using AcmConfig;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.ResourceCache;
using Telvonex.UI.Themes;
using Telvonex.UI.UIDispatcher;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.FeatureToggling;
using CA.Core.Localization;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.Reflection;
using CA.Core.Telemetring;
using CA.Core.Threading;
using Telvonex.Core.DependencyInjection;
using Client.Application.ApplicationShutdown;
using Client.Application.ApplicationWindow;
using Client.Application.Help;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Application.SingleInstance;
using Client.Application.Settings;
using Client.Common;
using Client.Common.UI.DataVirtualization;
using Client.Configuration.Server.UserPermission;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Versions;

namespace FensaRia
{
    static class Program
    {
        /// <summary>
        /// Key shared by every instance so that SingleInstanceService can detect one that is
        /// already running.
        /// </summary>
        private const string UniqueApplicationId = "TelvonexDeviceManagement - f5967333-1a23-4656-9963-7b5bf767dae2";
        /// <summary>
        /// Held in static fields for the life of the process once they are started.
        /// </summary>
        private static ThreadPoolMonitor threadPoolMonitor;
        private static ResourceMonitor resourceMonitor;
        /// <summary>
        /// Set by InitTheme and read by HandleThemeChanged and by the start telemetry event.
        /// </summary>
        private static IThemeService themeService;

        /// <summary>
        /// WPF requires its UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        internal static void Main()
        {
            using (var instanceService = new SingleInstanceService(UniqueApplicationId, new CA.Core.FileSystem.FileVersionUtilities()))
            {
                // A second instance returns before any splash, logging or container work; the
                // using block still disposes the instance service.
                if (instanceService.BlockedByOtherInstance())
                {
                    return;
                }

                try
                {
                    //Fast start
                    var splash = new SplashScreen("/Resources/SplashScreen.png");
                    // false turns off automatic closing, so the splash stays up until the explicit
                    // Close, with a 300 ms fade, just before Run.
                    splash.Show(false);

                    // Must run before the log4net template below, which reads ILocations from
                    // SettingsService.
                    RegisterSettings();

                    var log4NetConfigurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath);
                    ILocations locations = SettingsService.Get<ILocations>();
                    // Resolves the template against the current version's debug log folder and
                    // activates it, so later Log calls write there.
                    log4NetConfigurationTemplate.Resolve(locations.ClientDebugLogFolderPathCurrentVersion).Activate();

                    var builder = new ContainerBuilder();
                    RegisterTypes(builder, instanceService);
                    // The container lives until app.Run returns and is disposed at the end of this
                    // block, after the UI has exited.
                    using (IContainer container = builder.Build())
                    {
                        // Both global access points are set before anything resolves through them;
                        // InitializeResourceMonitor further down calls ServiceResolver.Resolve and
                        // depends on this.
                        ServiceResolver.SetDefaultResolver(container);
                        ServiceLocator.SetLocator(new ContainerServiceLocator(container));

                        RegistryHelper.Initialize(false);

                        container.Resolve<IDispatcherService>().Initialize();

                        //Deal with language.
                        ILocalizationService localizationService = container.Resolve<ILocalizationService>();
                        // Runs before Resources.Culture reads Cultures.UICulture and before
                        // ActivatedLanguageCode is sent with the start telemetry.
                        localizationService.InitializeLanguageSettings();
                        //Translation aware culture for resources
                        Client.Properties.Resources.Culture = Cultures.UICulture;
                        //Use 100 connections (default = 2 for ServiceModel.Eventing) at the same time per WCF session in the app domain
                        System.Net.ServicePointManager.DefaultConnectionLimit = 100;

                        container.Resolve<IRegistryUpgradeService>().UpgradeClientCurrentUser();

                        //Initialize installation based "settings" settings. If not called it will fail on _first_ startup
                        // ReSharper disable once RedundantNameQualifier
                        InstallSettingsProvider.SetProvider(Client.Properties.Settings.Default, new UpgradableSettingsProvider(SettingsService.Get<IProductInformation>(), SettingsService.Get<ILocations>()));
                        // The resolved factory turns the global shutdown event name into a
                        // shutdown service, which is started at once, well before the window
                        // exists.
                        container.Resolve<Func<string, IApplicationShutdownService>>()(AcmConfig.ApplicationSettings.AcmIpcInfo.GlobalClientShutdownEventName).Start(); //Need to call here to make sure it's set up

                        InitializeThreadPoolMonitor();
                        InitializeResourceMonitor();

                        Assembly currentAssembly = Assembly.GetEntryAssembly();
                        // GetEntryAssembly returns null when a managed assembly is loaded from
                        // unmanaged code, so the version is logged only when an entry assembly
                        // with a location exists.
                        if (currentAssembly != null && currentAssembly.Location != null)
                        {
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(currentAssembly.Location);
                            Log.Warn("Starting {0}, Version {1}", versionInfo.OriginalFilename, versionInfo.ProductVersion);
                        }

                        // The App must exist before InitTheme, because HandleThemeChanged
                        // dereferences Application.Current, which stays null until an Application
                        // is constructed.
                        App app = new App();
                        
                        InitTheme(container);
                        
                        // ReSharper disable once UnusedVariable
                        Telemetry telemetry = container.Resolve<Telemetry>();
                        // Read only after language initialization and InitTheme, so the theme
                        // entry is Acs.Light, as set there.
                        var properties = new Dictionary<TelemetryProperty, string>
                        {
                            { TelemetryProperty.Language, localizationService.ActivatedLanguageCode },
                            { TelemetryProperty.Theme, themeService.CurrentTheme }
                        };
                        Telemetry.Event(TelemetryCategory.UserInterface, "ProgramStart", properties);
                        
                        Log.Info("Resolve application service");
                        // Must be assigned before app.Run, since App.OnStartup calls Start on it.
                        app.ApplicationService = container.Resolve<IApplicationService>();

                        Log.Info("Install Exception handler");
                        container.Resolve<Client.Application.ApplicationWindow.ExceptionHandler>().InstallExceptionHandler();

                        // The binding-error listener is active only while Run executes and is
                        // removed when Run returns.
                        using (new WpfBindingErrorTraceListener())
                        {
                            Log.Info("Closing splash");
                            splash?.Close(TimeSpan.FromMilliseconds(300));

                            Log.Info("Run application");
                            // The listener for other instances starts only now, after the
                            // container and App are fully set up.
                            instanceService.StartListener();
                            // Blocks until the application shuts down; App.OnStartup executes
                            // inside this call.
                            app.Run();
                            Log.Info("Run application - done");
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error($"Error: {e}");
                    Telemetry.FatalException(TelemetryCategory.General, e);
                    // The error is logged and sent as fatal telemetry, then rethrown so the
                    // process still ends with the exception.
                    throw;
                }
                finally
                {
                    Telemetry.Event(TelemetryCategory.UserInterface, "ProgramStop");
                    // Runs on normal and failed exits alike; the process waits one second after
                    // the stop event before leaving Main.
                    Thread.Sleep(1000);
                }
            }
        }

        private static void InitTheme(IContainer container)
        {
            // Both services come from factories: the image cache is created for the name Client
            // and passed into the theme service factory.
            var createThemeImageCache = container.Resolve<Func<string, IThemeImageCache>>();
            themeService = container.Resolve<Func<IThemeImageCache, IThemeService>>()(createThemeImageCache("Client"));
            // The handler is attached before CurrentTheme is set, so if setting it raises
            // ThemeChanged, the application resources are loaded at once.
            themeService.ThemeChanged += HandleThemeChanged;
            themeService.Init(new List<string> { "Acs.Light" });
            themeService.CurrentTheme = "Acs.Light";

            HelpViewerResourcesExtension.SetTheme(new Uri("pack://application:,,,/Telvonex.UI;component/Themes/Acs.Light.xaml"));
            DialogResourcesExtension.SetTheme(new Uri("pack://application:,,,/AdmClient;component/Themes/DummyEmptyDialogResources.xaml"));

            // The resource cache is built last, after the theme and the help and dialog resource
            // sources are set.
            container.Resolve<IResourceCacheBuilder>().BuildCache();
        }

        private static void HandleThemeChanged(object sender, EventArgs e)
        {
            // Replaces the whole application resource dictionary with the theme's XAML; for
            // Acs.Light the source is Themes/Acs.Light.xaml in the AdmClient assembly.
            Application.Current.Resources = new ResourceDictionary { Source = CreateThemeUri(themeService.CurrentTheme) };
        }

        private static void RegisterSettings()
        {
            // Init must come before the registrations; ILocations and IServerDefaultValues are
            // built from the same product information, so they describe one product type.
            SettingsService.Init();

            var productInformation = new AcmProductInformation(TelvonexProductType.B2B);
            var locations = new AcmLocations(productInformation);
            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<IClientProxySettings>(new ClientRegistryAccessor());
            SettingsService.Register<ILocations>(locations);
            SettingsService.Register<IServerDefaultValues>(new AcmServerDefaultValues(locations));
            SettingsService.Register<IWcfSettings>(new AcmWcfSettings());
        }

        private static void RegisterTypes(ContainerBuilder builder, SingleInstanceService instanceService)
        {
            //NOTE: Because these types are only resolved by factories we have to tell the AutofacBootstrapper to skip them.
            //We can not use the autoActivate for factories to keep memory usage and startup time down
            builder.ExcludedTypes(typeof(IStoppablePartialResult<>),
                typeof(AggregatedFetchHelper<,>),
                typeof(IConcurrentObservableCollection<>),
                typeof(ConcurrentObservableCollection<>),
                typeof(AsyncVirtualizingCollection<>),
                typeof(VirtualizingCollection<>),
                typeof(AcmMainWindow),
                typeof(Client.Common.Snapshots.PosterFrame));

            // Any type carrying AcsOnlyAttribute is also left out, and MutuallyExclusiveClasses
            // removes its own set from the builder.
            builder.AddIsExcluded(t => Reflect.HasAttribute(t, typeof(AcsOnlyAttribute)));
            MutuallyExclusiveClasses.Exclude(builder);

            // Registers the types of the twenty named assemblies, minus the exclusions above.
            builder.RegisterAllTypesInAssemblies(
                "Telvonex.Remoting",
                "Telvonex.ClientCommunication",
                "Telvonex.Firmware",
                "Telvonex.Net",
                "Telvonex.Web",
                "Telvonex.RemoteAccess",
                "Telvonex.MediaEngine",
                "Telvonex.MediaStreaming",
                "Telvonex.UI",
                "Telvonex.UI.PIAIcons",
                "Telvonex.UI.Components",
                "Telvonex.Themes",
                "Telvonex.SystemReport",
                "Telvonex.Telemetry",
                "CA.Core",
                "Client",
                "ClientService",
                "HttpClientManagement",
                "AdmConfig",
                "AdmClient");

            // Each of these gets one shared instance for the container's lifetime; the
            // single-instance service is registered as the object Main already created, so the
            // container hands out that same instance.
            builder.RegisterAsSingleInstance<EventAggregator>();
            builder.RegisterAsSingleInstance<WindowsClientApi.Common.Versions.ProtocolVersion>();
            builder.RegisterAsSingleInstance<EventMessenger>();
            builder.RegisterAsSingleInstance<ViewService>();
            builder.RegisterAsSingleInstance<DispatcherService>();
            builder.RegisterAsSingleInstance<ProgramVersion>();
            builder.RegisterAsSingleInstance<ISingleInstanceService>(instanceService);
            builder.RegisterAsSingleInstance<ClientLanguageRegistryAccessor>();

            builder.Register<AcmCacheInitializer>();
            builder.Register<AcmPostLogOnService>();
            builder.Register<AcmHelpSettings>();
            builder.Register<UserPermissionCache>();
            // (no SerializerConfiguration: the remoting layer, Telvonex.Remoting, needs none; 022 registers none)

            var productInformation = new AcmProductInformation(TelvonexProductType.B2B);
            // A separate AcmProductInformation object from the one registered in SettingsService,
            // with the same product type.
            builder.RegisterAsSingleInstance<IProductInformation>(productInformation);

            // Resolving Settings returns the static Settings.Default on every request.
            builder.RegisterProvider<Client.Properties.Settings>(() => Client.Properties.Settings.Default);

            // RemotingTypes
            FacadeInterfaceRegistration.RegisterRemoteInterfaces(builder);
        }

        private static void InitializeThreadPoolMonitor()
        {
            threadPoolMonitor = new ThreadPoolMonitor();
            threadPoolMonitor.Start();
        }

        private static void InitializeResourceMonitor()
        {
            IGeneralClientSettings clientDebugSettings = ServiceResolver.Resolve<IGeneralClientSettings>();
            // Uses ServiceResolver, so it must run after SetDefaultResolver; the
            // WMIMonitoringDisabled flag from the general client settings is passed through.
            resourceMonitor = new ResourceMonitor(new MonitorSettings(TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1), clientDebugSettings.WMIMonitoringDisabled));
            resourceMonitor.Start();
        }

        private static Uri CreateThemeUri(string name)
        {
            const string stringFormat = "pack://application:,,,/AdmClient;component/Themes/{0}.xaml";
            // InvariantCulture keeps the format independent of the user's culture; the theme name
            // is inserted unchanged.
            return new Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture, stringFormat, name));
        }

        /// <summary>
        /// Adapts the container to IServiceLocator; Get resolves on every call, and each type's
        /// registration decides its lifetime.
        /// </summary>
        private class ContainerServiceLocator : IServiceLocator
        {
            private readonly IResolver resolver;

            public ContainerServiceLocator(IResolver resolver)
            {
                this.resolver = resolver;
            }

            public TInterface Get<TInterface>()
            {
                return resolver.Resolve<TInterface>();
            }
        }
    }
}
