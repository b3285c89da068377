/*
 * Starts the client process. Main applies feature toggles and settings, turns on logging, and
 * exits early if a deep link was handed to a running instance or another instance blocks this one.
 * It then shows a splash screen and builds the dependency container from assembly scans and
 * explicit registrations. Using that container it sets up localization, telemetry, theme and the
 * application service, and runs the WPF App until it closes. Afterwards it waits and disposes the
 * container. The static fields carry objects made before the container exists into RegisterTypes
 * and later steps, so Main's order of calls matters.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading;
using System.Windows;
using AcsClient.Common;
using AcsConfig.ApplicationSettings;

using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.Remoting.Client;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;

using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.FileSystem;
using CA.Core.Localization;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.Telemetering;

using Client.Application.ApplicationShutdown;
using Client.Application.ApplicationWindow;
using Client.Application.DeepLinks;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Application.Settings;
using Client.Application.SingleInstance;
using Client.Common;
using Client.Common.ClientRegistry;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.Web;
using Client.Common.UI.DataVirtualization;
using Client.Configuration.Server.UserPermission;
using Client.Themes;
using Client.Views.Cameras.DoorStation;
using Client.Views.Web;

using Telvonex.UI.Components;

[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1518:UseCrLfOnSaveSearch", Justification = "<Pending>")]

namespace AcsClient;

internal static class Program
{
    /// <summary>
    /// The static field holds the monitor started in InitializeThreadPoolMonitor, so it stays
    /// reachable for the life of the process.
    /// </summary>
    private static ThreadPoolMonitor threadPoolMonitor;

    /// <summary>
    /// Assigned in InitTheme and read by the Theme telemetry event, so InitTheme must run before
    /// that event.
    /// </summary>
    private static IThemeSwitchService themeSwitchService;

    /// <summary>
    /// Set in Main before RegisterSettings, which passes it to AcsLocationsSelector and
    /// SettingsService; RegisterTypes later registers the same object in the container.
    /// </summary>
    private static IProductInformation productInformation;

    /// <summary>
    /// Filled by RegisterSettings and then used by ActivateLogging (through SettingsService),
    /// RegisterTypes and InitializeSettings, so those must all come after RegisterSettings.
    /// </summary>
    private static ILocations locations;

    /// <summary>
    /// Identity handed to SingleInstanceService; BlockedByOtherInstance and StartListener act on
    /// the service built with it.
    /// </summary>
    private const string UniqueApplicationId = "PribeVo - f5967333-1a23-4656-9963-7b5bf767dae2";

    /// <summary>
    /// Pause after Run returns, giving background work started by the app time to end before the
    /// container is disposed.
    /// </summary>
    private static readonly TimeSpan LongRunningTasksWaitingTime = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Limit used by SubscribeToConstructionTimeout: reports at or below 30 seconds only log a
    /// warning.
    /// </summary>
    private static readonly TimeSpan ConstructionTimeoutLimit = TimeSpan.FromSeconds(30);

    /// <summary>
    /// WPF requires its UI thread to be a single-threaded apartment.
    /// </summary>
    [STAThread]
    internal static void Main(string[] args)
    {
        // The switch is set before any other work, so WPF reads it before its Grid code first uses
        // it.
        AppContext.SetSwitch("Switch.System.Windows.Controls.Grid.StarDefinitionsCanExceedAvailableSpace", isEnabled: true);

        // This outer try only handles UnauthorizedAccessException; other exceptions rethrown from
        // the startup block leave Main.
        try
        {
            var versionUtilities = new FileVersionUtilities();

            // The using declaration disposes the instance service when Main leaves this block,
            // which is after the finally below has disposed the container.
            using var instanceService = new SingleInstanceService(UniqueApplicationId, versionUtilities);

            try
            {
                CA.Core.FeatureToggling.DevelopmentFeaturesConfiguration.Apply(
                    Environment.GetCommandLineArgs(),
                    TelvonexProductType.Client);

                productInformation = new AcsProductInformation(TelvonexProductType.Client);

                // RegisterSettings must come before ActivateLogging, which reads ILocations from
                // SettingsService.
                RegisterSettings();

                ActivateLogging();

                // The deep-link relay is tried before the single-instance check, so a link handed
                // to a running instance ends this process quietly.
                if (DeepLinkConfiguration.TryRelayDeepLink())
                {
                    // A previous instance of ACS was started and could handle the deep link. Close this instance.
                    Log.Info("Deep link was relayed to another running instance, closing this instance.");
                    return;
                }

                if (instanceService.BlockedByOtherInstance())
                {
                    Log.Info("Another instance was already running, closing this instance.");
                    // Returning here happens before the container try is entered, so no
                    // ProgramStop event, delay or disposal happens; only the using disposes the
                    // instance service.
                    return;
                }

                // Create or update deep link protocol registration in this instance.
                DeepLinkConfiguration.VerifyProtocolRegistered();
            }
            catch (Exception exception)
            {
                // The bare throw keeps the stack trace; an UnauthorizedAccessException then lands
                // in the outer catch, anything else ends the process.
                Log.Fatal($"Encountered a start up error: {exception}");
                // It's too early in the application life time to report a handled issue, so simply throw this exception
                // so we let the top-level exception handler catch it and deal with it.
                throw;
            }

            // Declared outside the try so finally can reach it; it stays null if anything fails
            // before Build.
            IContainer container = null;

            try
            {
                {
                    // The inner braces limit the splash variable to this block. The light image is
                    // the default and is swapped for the dark one when the theme check says not to
                    // use light. In WPF, Show(true, true) makes the splash close by itself once
                    // the app has loaded and keeps it topmost.
                    var splashScreen = new SplashScreen("/Resources/SplashScreenLight.png");

                    if (!ThemeRegistryHelper.UseLightTheme(new ClientRegistryAccessor(versionUtilities), new RegistryAccessorFactory(), "System"))
                    {
                        splashScreen = new SplashScreen("/Resources/SplashScreenDark.png");
                    }

                    splashScreen.Show(true, true);
                }

                var containerBuilder = new ContainerBuilder();

                // The container calls this back with a type name and the time spent so far while
                // that type is still being built.
                containerBuilder.SubscribeToConstructionTimeout(SubscribeToConstructionTimeout);

                RegisterTypes(containerBuilder, instanceService, versionUtilities);

                // Runs before Build, so the settings provider is installed and the upgrade done
                // before anything resolves Settings.Default.
                InitializeSettings(productInformation, locations);

                container = containerBuilder.Build();

                RegisterWhitelistedRemotingExceptions(container.Resolve<IClientExceptionWhitelist>());

                // Both global access points are set to this one container; calls to
                // ServiceLocator.Get go through ContainerServiceLocator.
                ServiceResolver.SetDefaultResolver(container);

                ServiceLocator.SetLocator(new ContainerServiceLocator(container));

                // Resolved only for its construction; the instance is discarded, and the static
                // Telemetry calls below come after it.
                _ = container.Resolve<Telemetry>();

                RegistryHelper.Initialize(false);

                container.Resolve<IDispatcherService>().Initialize();

                var localizationService = container.Resolve<ILocalizationService>();

                localizationService.InitializeLanguageSettings();

                // Set after InitializeLanguageSettings so Cultures.UICulture holds the chosen
                // language for both the thread and resource lookups.
                Thread.CurrentThread.CurrentUICulture = Cultures.UICulture;
                Client.Properties.Resources.Culture = Cultures.UICulture;

                var upgradeService = container.Resolve<IRegistryUpgradeService>();
                upgradeService.UpgradeClientCurrentUser();

                // On a false result the return still runs the finally block: ProgramStop event,
                // delay and container disposal.
                if (!RequirementValidator.Validate())
                {
                    // Quit
                    return;
                }

                InitializeThreadPoolMonitor();

                var versionInfo = versionUtilities.GetInfoForEntryAssembly();
                Log.Warn("Starting {0}, Version {1}", versionInfo.OriginalFilename, versionInfo.ProductVersion);

                // start up the door station notification service.
                container.Resolve<IDoorStationNotificationService>();

                // The Func form lets the container build the shutdown service with a name given at
                // run time; Start is called on it at once.
                var pipeServerFactory = container.Resolve<Func<string, IApplicationShutdownService>>();
                pipeServerFactory.Invoke(AcsIpcInfo.GlobalClientShutdownEventName).Start(); // IApplicationShutdownService

                var application = new App();

                // Runs after App is created and sets themeSwitchService, which the Theme telemetry
                // event below reads.
                InitTheme(container);

                Telemetry.Event(TelemetryCategory.Language, "ProgramStart", new TelemetryProperties { { TelemetryProperty.Language, localizationService.ActivatedLanguageCode } });
                Telemetry.Event(TelemetryCategory.Theme, "ProgramStart", new TelemetryProperties { { TelemetryProperty.Theme, themeSwitchService.GetThemeFromRegistry() } });
                Telemetry.Event(TelemetryCategory.Application, "ProgramStart");

                Log.Info("Resolve application service");
                // The application service has to be assigned before Run starts the App.
                application.ApplicationService = container.Resolve<IApplicationService>();

                Log.Info("Install Exception handler");
                container.Resolve<Client.Application.ApplicationWindow.ExceptionHandler>().InstallExceptionHandler();

                UserInteractionTelemetry.ExternalHandler = container.Resolve<CustomUIComponentHandler>();
                // Paired with the unsubscribe in finally, so the static event does not keep the
                // handler after the app ends.
                UserInteractionTelemetry.InteractionTriggered += HandleUserInteraction;

                using (new WpfBindingErrorTraceListener())
                {
                    Log.Info("Run application");
                    // The listener is started only now, once the container, theme and application
                    // service are ready, just before Run.
                    instanceService.StartListener();

                    // Blocks until the WPF application shuts down.
                    application.Run();

                    Log.Info("Run application - done");
                }

                // Even though the UI will now guaranteed be closed, the main thread may not have finished executing all tasks within the application (for instance
                // background downloads). Hence, give it a little bit of time before closing the process and illegally disposing of the container.
                Thread.Sleep(LongRunningTasksWaitingTime);
            }
            catch (Exception e)
            {
                // Errors from setup or Run are logged and reported but not rethrown, so Main then
                // returns normally after finally.
                Log.Fatal($"Encountered an error: {e}");
                Telemetry.FatalException(TelemetryCategory.Exception, e);
            }
            finally
            {
                UserInteractionTelemetry.InteractionTriggered -= HandleUserInteraction;

                // The ProgramStop event is sent on every path that entered this try, including
                // failures before Build.
                Telemetry.Event(TelemetryCategory.Application, "ProgramStop", null, true);

                // Some long running managed native C++ destructors such as CWinThread is fire-and-forget without any mean for coordination. If we dispose the container too early, we will break the threads. Mitigate that by adding a delay.
                Thread.Sleep(5000);

                try
                {
                    // The null check covers failures before Build assigned the container.
                    container?.Dispose();
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Error($"Encountered an error during container disposal: {e}");
                }
            }
        }
        catch (UnauthorizedAccessException)
        {
            // The later try catches every Exception from setup and Run, so this handler sees
            // UnauthorizedAccessException raised earlier or during cleanup; it only tries the
            // relay again, and Main returns without rethrowing.
            DeepLinkConfiguration.TryRelayDeepLink();
        }
    }
    /// <summary>
    /// Each entry gives the whitelist a factory from a message string to one concrete exception
    /// type.
    /// </summary>
    private static void RegisterWhitelistedRemotingExceptions(IClientExceptionWhitelist remotingWhitelist)
    {
        // List of delegate expression based on the remotingWhitelist
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.ApiContractException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.AlarmHandling.MissingAlarmProcedureException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.Decoder.DecoderException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.InvalidOperationServerException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.LicensingNew.Exceptions.InvalidFileException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.LicensingNew.Exceptions.InvalidLicenseException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.UserSearch.ActiveDirectoryDtoException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.UserSearch.SearchDtoException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Common.UserSearch.EntraAuthenticationException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.DeviceHandling.Certificates.CertificateException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Services.ClientInstaller.ClientDownloadException(msg));
        // These three types are built without the message; the message passed in is ignored.
        remotingWhitelist.AddWhitelistedException(_ => new WindowsClientApi.Services.InstallationVerifier.ConcurrentJobException());
        remotingWhitelist.AddWhitelistedException(_ => new WindowsClientApi.Services.InstallationVerifier.NoValidDevicesException());
        remotingWhitelist.AddWhitelistedException(_ => new WindowsClientApi.Services.InstallationVerifier.UnsupportedPlatformException());
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Services.Views.ViewException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.Streaming.MediaStreaming.DeviceCommunicationException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.Metadata.MetadataXmlParseDtoException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.MotionDetection.AcapVmd.AcapVmdConfigurationException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.MotionDetection.LegacyVmd.CameraMotionException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.PtzAutotracking.PtzAutotrackingException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.Ptz.PtzException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.Ptz.PtzPresetEditException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.Ptz.PtzPriorityException(msg));
        remotingWhitelist.AddWhitelistedException(msg => new WindowsClientApi.VideoSourceHandling.LiveViewStreaming.RemoteActivationException(msg));
    }

    private static void ActivateLogging()
    {
        // Needs RegisterSettings to have registered ILocations in SettingsService first.
        CA.Core.Logging.DebugLogStartup.ActivateLogging(SettingsService.Get<ILocations>().ClientLogsFolderPathCurrentVersion);
    }

    private static void HandleUserInteraction(object sender, UserInteractionEventArgs e)
    {
        // Forwards each interaction as a page view, with ActionType passed as its string form.
        Telemetry.PageView(e.TelemetryName, e.TelemetrySource, e.TelemetryType, e.ActionType.ToString(), e.ExtraValue);
    }

    private static void InitTheme(IContainer container)
    {
        // The running assembly's short name is what InitializeStartTheme receives.
        var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;

        themeSwitchService = container.Resolve<IThemeSwitchService>();
        themeSwitchService.InitializeStartTheme(assemblyName);
    }

    private static void InitializeThreadPoolMonitor()
    {
        threadPoolMonitor = new ThreadPoolMonitor();
        threadPoolMonitor.Start();
    }

    private static void RegisterTypes(ContainerBuilder builder, SingleInstanceService instanceService, FileVersionUtilities fileVersionUtilities)
    {
        // These types are kept out of the assembly scan below, so they are not registered as
        // services.
        builder.ExcludedTypes(typeof(IStreamController), typeof(AsyncVirtualizingCollection<>), typeof(VirtualizingCollection<>), typeof(AggregatedFetchHelper<,>), typeof(IConcurrentObservableCollection<>), typeof(ConcurrentObservableCollection<>), typeof(System.Threading.Tasks.Sources.IValueTaskSource<bool>), typeof(Client.Common.Snapshots.PosterFrame));
        // Event arguments are no services (Telvonex.Net's WS-Discovery ones take System.ServiceModel.Discovery types, which .NET lacks).
        builder.AddIsExcluded(type => typeof(EventArgs).IsAssignableFrom(type));
        // Feature toggling adds its own exclusions to the builder before the scan runs.
        CA.Core.FeatureToggling.MutuallyExclusiveClasses.Exclude(builder);

        // If there's any service that AcsClient is creating that is using mvvm or any other kind of feature that will require not running on a ui thread. Make sure such dependant service is registered with a lazy resolver (by passing it as a lambda or resolving it when needed).
        builder.RegisterAllTypesInAssemblies(
            "Telvonex.Remoting",
            "Telvonex.ClientCommunication",
            "Telvonex.Firmware",
            "Telvonex.MediaEngine",
            "Telvonex.MediaEngine.UI",
            "Telvonex.MediaStreaming",
            "Telvonex.Net",
            "Telvonex.Vapix",
            "Telvonex.Web",
            "Telvonex.RemoteAccess",
            "Telvonex.UI",
            "Telvonex.UI.PIAIcons",
            "Telvonex.UI.Components",
            "Telvonex.Themes",
            "Telvonex.SystemReport",
            "Telvonex.Telemetry",
            "CA.Core",
            "ClientService",
            "Client",
            "AcsConfig",
            "AcsCore",
            "Shared.VideoProcessing",
            "AcsClient"
        );

        // These registrations hand the container the same objects startup already built, so the
        // container and the startup code share one locations and one instance service.
        builder.RegisterAsSingleInstance(locations);
        builder.RegisterAsSingleInstance<EventMessenger>();
        builder.RegisterAsSingleInstance<ViewService>();
        builder.RegisterAsSingleInstance<DispatcherService>();
        builder.RegisterAsSingleInstance<WindowsClientApi.Common.Versions.ProtocolVersion>();
        // Telvonex.MediaEngine's DisplayAdapterService (internal, scanned) is marked [SingleInstance] there

        builder.RegisterAsSingleInstance<ThemeSelectorService>();

        // The instance service is registered under its interface, so resolved code gets the object
        // Main later disposes.
        builder.RegisterAsSingleInstance<ISingleInstanceService>(instanceService);

        builder.RegisterAsSingleInstance<IFileVersionUtilities>(fileVersionUtilities);

        builder.Register<AcsPostLogOnService>();
        builder.Register<AcsCacheInitializer>();
        builder.Register<UserPermissionCache>();

        builder.Register<DefaultRequestEditor>();
        builder.Register<RegularWebRequestEditor>();
        // The lambda reads Settings.Default each time the provider is called, not while
        // registering.
        builder.RegisterProvider(() => Client.Properties.Settings.Default);
        builder.RegisterAsSingleInstance(productInformation);

        FacadeInterfaceRegistration.RegisterRemoteInterfaces(builder);
    }

    /// <summary>
    /// Init comes first, and productInformation must already be set because locations is chosen
    /// from it; AcsServerDefaultValues is built from that same locations object.
    /// </summary>
    private static void RegisterSettings()
    {
        SettingsService.Init();

        locations = AcsLocationsSelector.GetAcsLocationsType(productInformation);
        SettingsService.Register(productInformation);
        SettingsService.Register(locations);
        SettingsService.Register<IServerDefaultValues>(new AcsServerDefaultValues(locations));
    }

    /// <summary>
    /// Initialize user and application settings providers.
    /// </summary>
    /// <param name="productInformation">product information</param>
    /// <param name="locations">path locations</param>
    private static void InitializeSettings(IProductInformation productInformation, ILocations locations)
    {
        // The provider is installed before UpgradeData.Upgrade, so that upgrade and save go
        // through UpgradableSettingsProvider.
        InstallSettingsProvider.SetProvider(Client.Properties.Settings.Default, new UpgradableSettingsProvider(productInformation, locations));

        UpgradeData.Upgrade();
    }

    private static void SubscribeToConstructionTimeout([JetBrains.Annotations.NotNull] string name, TimeSpan time)
    {
        // Every report is logged as a warning. For example, 20 seconds only logs; 30 seconds also
        // returns here because the check is inclusive; 31 seconds goes on below.
        Log.Warn("Waiting for {0} to be activated. Elapsed time so far: {1}", name, time);

        if (time <= ConstructionTimeoutLimit)
        {
            return;
        }

        // A debug build with no debugger attached throws; any other build, or a debug build with a
        // debugger attached, only logs an error.
        if (CA.Core.Environments.Build.IsDebug && !Debugger.IsAttached)
        {
            // Break into the debugger post-mortem
            Log.Fatal("Breaking because of construction timeout of {0}. Elapsed time so far: {1}", name, time);
            throw new InvalidOperationException("Breaking because of construction timeout.");
        }

        Log.Error("Construction timeout occurred. TypeName: {0}, ElapsedTime: {1}", name, time);
    }

    /// <summary>
    /// Adapts the container's IResolver to IServiceLocator: Get resolves the requested type from
    /// the resolver given at construction.
    /// </summary>
    private class ContainerServiceLocator : IServiceLocator
    {
        private readonly IResolver resolver;

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "container", Justification = "All the external parameters are part of scaffolding.")]
        public ContainerServiceLocator(IResolver resolver)
        {
            this.resolver = resolver;
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "TInterface ")]
        public TInterface Get<TInterface>()
        {
            return resolver.Resolve<TInterface>();
        }
    }
}
