/*
 * Boots the client process. It shows a splash screen, registers settings, configures log4net, and
 * builds the dependency-injection container by scanning the listed assemblies. Inside the
 * container's using block it points the global resolvers at the container and runs the remaining
 * setup steps. It then creates App, applies the theme and injects the application service. app.Run
 * blocks until the application exits; after that the binding-error listener and the container are
 * disposed. The theme-change handler swaps the application's resource dictionary.
 */
namespace FensaRia
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Net;
	using System.Windows;
	using System.Windows.Threading;
	using Telvonex.ClientCommunication.Prism;
	using MimetoConfig.ApplicationSettings;
	using MimetoConfig.RegistryAccess;
	using Telvonex.DependencyInjection;
	using Telvonex.Themes;
	using Telvonex.Themes.ThemeImage;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
	using Telvonex.UI.ResourceCache;
	using Telvonex.UI.Themes;
	using Telvonex.UI.UIDispatcher;
	using Client.Application.Alarms;
	using Client.Application.ApplicationShutdown;
	using Client.Application.ApplicationWindow;
	using Client.Application.ApplicationWindow.Private.Acm;
	using Client.Application.Help;
	using Client.Application.LogOn;
	using Client.Application.LogOn.Services;
	using Client.Application.Settings;
	using Client.Application.Workspace.Private.Acm;
	using Client.Application.Workspace.Private.Permission;
	using Client.Common;
	using Telvonex.Core.DependencyInjection;
	using Client.Configuration.Application.Settings;
	using Client.Configuration.SystemTab.Private.Acm;
	using Client.Configuration.Workspace.Private;
	using Client.Logs.WorkspaceLog.Private.UI;
	using Client.Properties;
	using CA.Core.ApplicationSettings;
	using Client.Management.Common.AggregatedCache;
	using WindowsClientApi.Common.Versions;
	using Telvonex.ClientCommunication;
	using CA.Core.Diagnostics;
	using CA.Core.Threading;
	using Microsoft.Practices.Composite.Events;
	using CA.Core.RegistryAccess;
	using CA.Core.Localization;
	using Client.Configuration.Server.UserPermission;
	using CA.Core.FeatureToggling;
	using CA.Core.Reflection;
	using CA.Core.RegistryUpgrade;
	using Telvonex.Core.Logging;
	using Telvonex.Log4NetLogger;
	using CA.Core.Environments;

	internal static class Program
	{
		[STAThread]
		internal static void Main()
		{
			// Show(false) keeps the splash up until it is closed explicitly just before app.Run,
			// with a 300 ms fade.
			var spSplashScreen = new SplashScreen("/Resources/SplashScreen.png");
			spSplashScreen.Show(false);

			// (no ClientSettings.RegisterChangedEvent: an older client's step no part holds; 028's start has none)

			RegisterSettings();

			Log4NetConfigurationTemplate configurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath);

			// Reads the ILocations that RegisterSettings registered, so that call must stay before
			// this line; the log folder found here fills in the log4net template.
			ILocations locationSettings = SettingsService.Get<ILocations>();
			string logFilePath = locationSettings.ClientDebugLogFolderPathCurrentVersion;
			configurationTemplate.Resolve(logFilePath).Activate();

			var containerBuilder = new ContainerBuilder();
			RegisterTypes(containerBuilder);

			// The container is disposed only after app.Run returns, so every service it resolved
			// lives for the whole application run.
			using (IContainer container = containerBuilder.Build())
			{
				// Both global lookups point at this container; ServiceResolver.Resolve in
				// InitializeResourceMonitor depends on this being set first.
				ServiceResolver.SetDefaultResolver(container);
				ServiceLocator.SetLocator(new ContainerServiceLocator(container));
				RegistryHelper.Initialize(false);
				// The UI thread's dispatcher, for the lists that report their changes on it (as 028's start).
				container.Resolve<IDispatcherService>().Initialize();
				// Resources.Culture is set before App exists, so localized strings used at
				// startup, such as the Help text, come out in the chosen language.
				Resources.Culture = container.Resolve<ILocalizationService>().InitializeLanguageSettings();

				// Raises the process-wide limit on concurrent connections per host for
				// ServicePointManager-based HTTP traffic above the framework default.
				ServicePointManager.DefaultConnectionLimit = 100;

				container.Resolve<IRegistryUpgradeService>().UpgradeClientCurrentUser();

				// Settings.Default gets the upgradable provider before the application starts, so
				// the upgrade and the old-version cleanup in UpgradeData run through it.
				InstallSettingsProvider.SetProvider(Settings.Default, new UpgradableSettingsProvider(SettingsService.Get<IProductInformation>(), SettingsService.Get<ILocations>()));

				var appShutdownService = container.Resolve<Func<string, IApplicationShutdownService>>();
				// The factory builds the shutdown service for the global client shutdown event
				// name, and Start begins its work.
				appShutdownService(MimetoIpcInfo.GlobalClientShutdownEventName).Start();

				InitializeThreadPoolMonitor();
				InitializeResourceMonitor();
				Log.Warn("Starting FensaRia, {0}bit version", Environment.Is64BitProcess ? "64" : "32");
				// App is created before InitTheme because the theme-change handler writes
				// Application.Current.Resources, which needs an Application instance.
				var app = new App();
				InitTheme(container);
				Log.Info("Resolve application service");
				// This must be set before app.Run, because App.OnStartup calls Start on it.
				app.ApplicationService = container.Resolve<IApplicationService>();
				Log.Info("Install Exception handler");
				container.Resolve<Client.Application.ApplicationWindow.ExceptionHandler>().InstallExceptionHandler();
				// The binding-error listener exists only while the application runs and is
				// disposed when Run returns.
				using (new WpfBindingErrorTraceListener())
				{
					Log.Info("Closing splash");
					spSplashScreen.Close(TimeSpan.FromMilliseconds(300));

					Log.Info("Run application");
					app.Run();
					Log.Info("Run application - done");
				}
			}
		}

		private const string ThemesDirectoryFormat = "pack://application:,,,/FensaRia;component/Themes/{0}.xaml";

		private static ThreadPoolMonitor threadPoolMonitor;
		private static ResourceMonitor resourceMonitor;
		private static IThemeService themeService;

		private static void InitTheme(IContainer container)
		{
			Func<string, IThemeImageCache> themeImageCacheIoc = container.Resolve<Func<string, IThemeImageCache>>();
			themeService = container.Resolve<Func<IThemeImageCache, IThemeService>>()(themeImageCacheIoc("Client"));
			themeService.ThemeChanged += HandleThemeChanged;

			// Both theme names are registered first, then Telvonex.Blue is selected; the handler
			// subscribed above loads the matching dictionary whenever ThemeChanged fires.
			themeService.Init(new List<string>
			{
				"Generic",
				"Telvonex.Blue"
			});
			themeService.CurrentTheme = "Telvonex.Blue";

			DialogResourcesExtension.SetTheme(new Uri("pack://application:,,,/FensaRia;component/Themes/Telvonex.BlueDialogs.xaml"));
			HelpViewerResourcesExtension.SetTheme(new Uri("pack://application:,,,/Telvonex.UI;component/Themes/Telvonex.BlueDialogs.xaml"));
			container.Resolve<IResourceCacheBuilder>().BuildCache();
		}

		private static void HandleThemeChanged(object sender, EventArgs e)
		{
			// The whole application dictionary is replaced, not merged, so the previous theme's
			// resources are dropped.
			Application.Current.Resources = new ResourceDictionary
			{
				Source = new Uri(string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFormat, themeService.CurrentTheme)),
			};
		}

		private static void RegisterSettings()
		{
			// SettingsService is initialized before any registration. The locations depend on the
			// product information, and the server defaults depend on the locations, which fixes
			// the creation order below.
			SettingsService.Init();

			var productInformation = new MimetoProductInformation();
			var locationsSettings = new MimetoLocations(productInformation);

			SettingsService.Register<IProductInformation>(productInformation);
			SettingsService.Register<IClientProxySettings>(new ClientRegistryAccessor());
			SettingsService.Register<ILocations>(locationsSettings);
			SettingsService.Register<IServerDefaultValues>(new MimetoServerDefaultValues(locationsSettings));
			SettingsService.Register<IWcfSettings>(new MimetoWcfSettings());
		}

		private static void RegisterTypes(ContainerBuilder container)
		{
			// These types are kept out of the automatic registration done by the assembly scan
			// below.
			container.ExcludedTypes(
				// Do not bind unresolving paths for interfaces that do not have unique implementations
				typeof(IStoppablePartialResult<>),
				typeof(IConcurrentObservableCollection<>),
				typeof(ConcurrentObservableCollection<>),

				// Do not bind down - cast because MainWindowContent property is bound as MimetoMainWindow 
				typeof(AcmMainWindow),
				typeof(Client.Common.Snapshots.PosterFrame)
				);

			// Also excludes every type that carries AcsOnlyAttribute, plus the sets handled by
			// MutuallyExclusiveClasses.
			container.AddIsExcluded(t => Reflect.HasAttribute(t, typeof(AcsOnlyAttribute)));
			MutuallyExclusiveClasses.Exclude(container);

			// Registers all types found in these named assemblies, subject to the exclusions
			// configured above.
			container.RegisterAllTypesInAssemblies(
				"CA.Core",
				"Telvonex.Remoting",
				"Telvonex.ClientCommunication",
				"Telvonex.Firmware",
				"Telvonex.Net",
				"Telvonex.Web",
				"Telvonex.RemoteAccess",
				"Telvonex.MediaEngine",
				"Telvonex.MediaStreaming",
				"Telvonex.SystemReport",
				"Telvonex.UI",
				"Telvonex.UI.PIAIcons",
				"Telvonex.UI.Components",
				"Telvonex.Themes",
				"Client",
				"ClientService",
				"AdmConfig",

				// For MIMETO:
				"MimetoConfig",
				"FensaRia"
				);

			// These get one shared instance per container, so every consumer gets, for example,
			// the same EventAggregator and DispatcherService.
			container.RegisterAsSingleInstance<EventAggregator>();
			container.RegisterAsSingleInstance<WindowsClientApi.Common.Versions.ProtocolVersion>();
			container.RegisterAsSingleInstance<EventMessenger>();
			container.RegisterAsSingleInstance<ViewService>();
			container.RegisterAsSingleInstance<DispatcherService>();

			container.RegisterAsSingleInstance<ProgramVersion>();

			container.RegisterAsSingleInstance<ClientLanguageRegistryAccessor>();

			// Register component configuration objects
			container.Register<AcmAlarmControlSettings>();
			container.Register<AcmCameraManagementControlViewModelParameters>();
			container.Register<AcmCacheInitializer>();
			container.Register<AcmHelpSettings>();
			container.Register<AcmAlarmListControlParameters>();
			container.Register<AcmMenuProvider>();
			container.Register<AcmPostLogOnService>();
			container.Register<ShowAboutBoxCommand>();
			container.Register<UserPermissionCache>();
			container.Register<AcmWorkspaceProvider>();
			container.Register<AcmWorkspacePermissionService>();
			container.Register<AcmWorkspaceContainerControlViewModel>();
			container.Register<AcmWorkspaceControlProvider>();
			container.Register<AcmWorkspaceProvider>();
			// (no configuration provider: Client leaves its older-generation AcmConfigurationProvider out, nothing resolves it)
			// (no AcmSystemControlViewModel: the scan of "Client" registers it, as in 028's start)
			container.Register<AcmMainWindowViewModel>();

			// Resolving Settings returns the static Settings.Default through this delegate, so
			// code using the container and code using Settings.Default directly share one object.
			container.RegisterProvider(() => Settings.Default);
			container.Register<AcmWorkspacePanelSettings>();

			FacadeInterfaceRegistration.RegisterRemoteInterfaces(container);
		}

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

		private static void InitializeThreadPoolMonitor()
		{
			threadPoolMonitor = new ThreadPoolMonitor();
			threadPoolMonitor.Start();
		}

		private static void InitializeResourceMonitor()
		{
			const int period = 30; // seconds
			const int averagePeriod = 1; // minutes

			// Resolved through the default resolver set in Main, so this must run after
			// ServiceResolver.SetDefaultResolver.
			var settings = ServiceResolver.Resolve<IGeneralClientSettings>();

			// Passes a 30-second period, a one-minute averaging period and the WMI-disabled flag
			// from the settings.
			resourceMonitor = new ResourceMonitor(new MonitorSettings(TimeSpan.FromSeconds(period), TimeSpan.FromMinutes(averagePeriod), settings.WMIMonitoringDisabled));
			resourceMonitor.Start();
		}
	}
}
