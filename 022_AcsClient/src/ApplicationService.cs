/*
 * Runs the client's whole lifetime. Start loads settings, sets the language, starts many injected
 * services in a fixed order, shows the main window, and then starts the rest. On exit, App calls
 * StopOnUIThread on the UI thread and then runs StopAsync on the thread pool while the UI thread
 * waits. Settings are loaded near the start of Start and saved partway through StopAsync. Several
 * steps depend on earlier ones: InitLanguage comes before any window exists, and the deep-link
 * hooks need the shown window. Reorder calls only with care.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.Web.Firmware;
using CA.Core.Diagnostics;
using CA.Core.Lifecycle;
using CA.Core.Logging;
using CA.Core.Net;
using CA.Core.Telemetering;
using Client;
using Client.Application.ApplicationArgument;
using Client.Application.ApplicationWindow;
using Client.Application.ClientCommands;
using Client.Application.DeepLinks;
using Client.Application.Help;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.InstallationVerifier;
using Client.Application.Jobs;
using Client.Application.LogOn.Services;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.EventCategory;
using Client.Common.ClientRegistry;
using Client.Common.Firmware;
using Client.Common.LicenseHandling;
using Client.Common.LicenseHandlingNew;
using Client.Common.NotificationArea;
using Client.Common.RemoteAccessV2;
using Client.Common;
using Client.Common.SecureRemoteAccessV2;
using Client.Common.SecureRemoteAccessV2.Proxy.Private;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Common.SecureRemoteAccessV2.SignIn.Private;
using Client.Common.Settings;
using Client.Common.SiteRegistration;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Rules.RuleHandling;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Logs;
using Client.Properties;
using Client.Recordings.ExternalData;
using Client.Tabs;
using Client.Views.Tab;
using Client.Views.Tab.Playback;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace AcsClient;

/// <summary>
/// Holds each dependency in a readonly field that is set once in the constructor and never
/// reassigned, so the class keeps no other mutable state.
/// </summary>
internal class ApplicationService : IApplicationService {
	/// <summary>
	/// Passed in Start as the fallback argument of registryAccessor.TryGet for the firmware API
	/// root address key.
	/// </summary>
	private const string FirmwareApiRootAddress = "https://gateway.api.firmware.example/info-ext/pubapi/v2/firmwares";
	/// <summary>
	/// Passed in Start as the fallback argument of registryAccessor.TryGet for the firmware API
	/// access token key.
	/// </summary>
	private const string FirmwareApiAccessToken = "<FIRMWARE_API_ACCESS_TOKEN>";
	private readonly IClientRegistryAccessor registryAccessor;
	private readonly IFirmwareService firmwareService;
	/// <summary>
	/// Each cache service in this list is started in Start and stopped in StopAsync, in list order.
	/// An empty list simply skips both loops.
	/// </summary>
	private readonly IReadOnlyList<IAggregatedCacheService> cacheServices;
	private readonly IProgressErrorMessageService progressErrorMessageService;
	private readonly IApplicationArgumentsService applicationArgumentsService;
	private readonly IApplicationSettingsService applicationSettingsService;
	private readonly IGlobalHelpCommandSetUp globalHelpCommandSetUp;
	private readonly IMainWindowContentSelector acsMainWindowContentSelector;
	private readonly IViewService viewService;
	private readonly IMainWindowViewModel acsMainWindowViewModel;
	private readonly IPostLogOnService postLogOnService;
	/// <summary>
	/// Fully qualified because the unqualified IAggregatedCacheService used by cacheServices comes
	/// from another namespace. This instance is only initialized in Start and is neither started
	/// nor stopped here.
	/// </summary>
	private readonly Client.Management.Common.AggregatedCache.IAggregatedCacheService aggregatedCacheService;
	private readonly IKeyboardService keyboardService;
	private readonly IJoystickService joystickService;
	private readonly IJogService jogService;
	private readonly IKeypadService keypadService;
	/// <summary>
	/// The hotkey service is resolved only when Start reads Value, so constructing
	/// ApplicationService does not build it.
	/// </summary>
	private readonly Lazy<Client.Application.Hotkeys.IHotkeyService> hotkeyService;
	private readonly IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService;
	private readonly IFirmwareCacheService firmwareCacheService;
	private readonly INotificationAreaService notificationAreaService;
	private readonly IInstallationVerifierDialogService installationVerifierDialogService;
	private readonly IUserSettingsService userSettingsService;
	private readonly ILicenseSubscriptionService licenseSubscriptionService;
	private readonly ILicenseInformationService licenseInformationService;
	private readonly ILicenseSplashService licenseSplashService;
	private readonly IConnectivityStatusService licenseConnectivityStatusService;
	private readonly ISiteRegistrationService siteRegistrationService;
	private readonly ILiveLogConcurrentObservableCollection liveLogConcurrentObservableCollection;
	private readonly ITabService tabService;
	private readonly IPeriodicSaveSettingsService periodicSaveSettingsService;
	private readonly IHotkeyCameraViewService hotkeyCameraViewService;
	private readonly IInternetAvailabilityService internetAvailabilityService;
	private readonly IClientJobScheduler clientJobScheduler;
	private readonly IClientCommandsReceiver clientCommandsReceiver;
	private readonly IWebView2EnvironmentHolder webView2EnvironmentHolder;
	private readonly IWebBrowserEndpointService webBrowserEndpointService;
	/// <summary>
	/// Never started by Start; StopAsync disposes it.
	/// </summary>
	private readonly IPtzService ptzService;
	private readonly ITelemetryService telemetryService;
	private readonly IIconCacheService iconCacheService;
	private readonly IDeepLinkService deepLinkService;
	private readonly IDeepLinkActionService deepLinkActionService;
	private readonly ILiveViewActionService liveViewActionService;
	private readonly IMonitorStartupService monitorStartupService;
	private readonly IEventTypeCacheService eventTypeCacheService;
	private readonly IEventCategoryCacheService eventCategoryCacheService;
	private readonly IPlaybackService playbackService;
	private readonly IDebugLogService debugLogService;
	private readonly IResourceMonitor resourceMonitor;
	private readonly IGeneralClientSettings generalClientSettings;
	private readonly IFontService fontService;
	private readonly ITelvonexConnectService telvonexConnectService;
	private readonly IMyTelvonexSignInService myTelvonexSignInService;
	private readonly IProxyService proxyService;
	private readonly IMyTelvonexSessionService myTelvonexSessionService;
	private readonly ISecureRemoteAccessV2DataUsageService remoteAccessV2DataUsageService;
	private readonly IHotkeyHotspotService hotkeyHotspotService;

	/// <summary>
	/// Only stores the injected services. Nothing is started until Start is called.
	/// </summary>
	public ApplicationService(
		IClientRegistryAccessor registryAccessor,
		IFirmwareService firmwareService,
		IProgressErrorMessageService progressErrorMessageService,
		IApplicationArgumentsService applicationArgumentsService,
		IApplicationSettingsService applicationSettingsService,
		IGlobalHelpCommandSetUp globalHelpCommandSetUp,
		IMainWindowContentSelector acsMainWindowContentSelector,
		IViewService viewService,
		IMainWindowViewModel acsMainWindowViewModel,
		IPostLogOnService postLogOnService,
		Client.Management.Common.AggregatedCache.IAggregatedCacheService aggregatedCacheService,
		IKeyboardService keyboardService,
		IJoystickService joystickService,
		IJogService jogService,
		IKeypadService keypadService,
		Lazy<Client.Application.Hotkeys.IHotkeyService> hotkeyService,
		IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService,
		IFirmwareCacheService firmwareCacheService,
		INotificationAreaService notificationAreaService,
		IInstallationVerifierDialogService installationVerifierDialogService,
		IUserSettingsService userSettingsService,
		ILicenseSubscriptionService licenseSubscriptionService,
		ILicenseInformationService licenseInformationService,
		ILicenseSplashService licenseSplashService,
		IConnectivityStatusService licenseConnectivityStatusService,
		ISiteRegistrationService siteRegistrationService,
		ILiveLogConcurrentObservableCollection liveLogConcurrentObservableCollection,
		ITabService tabService,
		IPeriodicSaveSettingsService periodicSaveSettingsService,
		IHotkeyCameraViewService hotkeyCameraViewService,
		IInternetAvailabilityService internetAvailabilityService,
		IClientJobScheduler clientJobScheduler,
		IClientCommandsReceiver clientCommandsReceiver,
		IWebView2EnvironmentHolder webView2EnvironmentHolder,
		IWebBrowserEndpointService webBrowserEndpointService,
		IPtzService ptzService,
		ITelemetryService telemetryService,
		IIconCacheService iconCacheService,
		IDeepLinkService deepLinkService,
		IDeepLinkActionService deepLinkActionService,
		ILiveViewActionService liveViewActionService,
		IMonitorStartupService monitorStartupService,
		IReadOnlyList<IAggregatedCacheService> cacheServices,
		IEventTypeCacheService eventTypeCacheService,
		IEventCategoryCacheService eventCategoryCacheService,
		IPlaybackService playbackService,
		IDebugLogService debugLogService,
		IResourceMonitor resourceMonitor,
		IGeneralClientSettings generalClientSettings,
		IFontService fontService,
		ITelvonexConnectService telvonexConnectService,
		IMyTelvonexSignInService myTelvonexSignInService,
		IProxyService proxyService,
		IMyTelvonexSessionService myTelvonexSessionService,
		ISecureRemoteAccessV2DataUsageService remoteAccessV2DataUsageService,
		IHotkeyHotspotService hotkeyHotspotService) {
		this.registryAccessor = registryAccessor;
		this.firmwareService = firmwareService;
		this.progressErrorMessageService = progressErrorMessageService;
		this.applicationArgumentsService = applicationArgumentsService;
		this.applicationSettingsService = applicationSettingsService;
		this.globalHelpCommandSetUp = globalHelpCommandSetUp;
		this.acsMainWindowContentSelector = acsMainWindowContentSelector;
		this.viewService = viewService;
		this.acsMainWindowViewModel = acsMainWindowViewModel;
		this.postLogOnService = postLogOnService;
		this.aggregatedCacheService = aggregatedCacheService;
		this.keyboardService = keyboardService;
		this.joystickService = joystickService;
		this.jogService = jogService;
		this.keypadService = keypadService;
		this.hotkeyService = hotkeyService;
		this.automaticCheckForNewFirmwareService = automaticCheckForNewFirmwareService;
		this.firmwareCacheService = firmwareCacheService;
		this.notificationAreaService = notificationAreaService;
		this.installationVerifierDialogService = installationVerifierDialogService;
		this.userSettingsService = userSettingsService;
		this.licenseSubscriptionService = licenseSubscriptionService;
		this.licenseInformationService = licenseInformationService;
		this.licenseSplashService = licenseSplashService;
		this.licenseConnectivityStatusService = licenseConnectivityStatusService;
		this.siteRegistrationService = siteRegistrationService;
		this.liveLogConcurrentObservableCollection = liveLogConcurrentObservableCollection;
		this.tabService = tabService;
		this.periodicSaveSettingsService = periodicSaveSettingsService;
		this.hotkeyCameraViewService = hotkeyCameraViewService;
		this.internetAvailabilityService = internetAvailabilityService;
		this.clientJobScheduler = clientJobScheduler;
		this.clientCommandsReceiver = clientCommandsReceiver;
		this.webView2EnvironmentHolder = webView2EnvironmentHolder;
		this.webBrowserEndpointService = webBrowserEndpointService;
		this.ptzService = ptzService;
		this.telemetryService = telemetryService;
		this.iconCacheService = iconCacheService;
		this.deepLinkService = deepLinkService;
		this.deepLinkActionService = deepLinkActionService;
		this.liveViewActionService = liveViewActionService;
		this.monitorStartupService = monitorStartupService;
		this.cacheServices = cacheServices;
		this.eventTypeCacheService = eventTypeCacheService;
		this.eventCategoryCacheService = eventCategoryCacheService;
		this.playbackService = playbackService;
		this.debugLogService = debugLogService;
		this.resourceMonitor = resourceMonitor;
		this.generalClientSettings = generalClientSettings;
		this.fontService = fontService;
		this.telvonexConnectService = telvonexConnectService;
		this.myTelvonexSignInService = myTelvonexSignInService;
		this.proxyService = proxyService;
		this.myTelvonexSessionService = myTelvonexSessionService;
		this.remoteAccessV2DataUsageService = remoteAccessV2DataUsageService;
		this.hotkeyHotspotService = hotkeyHotspotService;
	}

	public void Start(IEnumerable<string> applicationArguments) {
		// Registered before any other service is touched.
		applicationArgumentsService.RegisterArguments(applicationArguments);

		Log.Info("Upgrade application settings, if necessary");
		// Runs the data upgrade and loads server lists, last used servers and pinned certificates
		// from stored settings. This happens before LoadOrCreate loads the general settings
		// service.
		applicationSettingsService.UpgradeAndLoadDefault();

		Log.Info("Load application settings");
		applicationSettingsService.LoadOrCreate();
		// Not awaited: Start continues at once, and a fault is handled by CrashOnFaulted instead
		// of being thrown here.
		debugLogService.EnableVerboseIfConfiguredAsync().CrashOnFaulted();

		// Runs before any window or control is created, so elements built afterwards get the
		// culture-based default language.
		InitLanguage();

		// Also not awaited; the environment initializes in the background while startup continues.
		webView2EnvironmentHolder.InitializeAsync().CrashOnFaulted();

		internetAvailabilityService.Start();

		globalHelpCommandSetUp.RegisterHelpCommand();
		acsMainWindowContentSelector.Start();

		postLogOnService.StartListeningForServerEvents();

		userSettingsService.Start();

		notificationAreaService.Initialize(acsMainWindowViewModel);

		// Both values are read before Initialize. Initialize takes the token first and the root
		// address second, the reverse of the read order.
		registryAccessor.TryGet(RegistryKeys.FirmwareApiRootAddress, out string firmwareApiRootAddress, FirmwareApiRootAddress);
		registryAccessor.TryGet(RegistryKeys.FirmwareApiAccessToken, out string firmwareApiAccessToken, FirmwareApiAccessToken);
		firmwareService.Initialize(firmwareApiAccessToken, firmwareApiRootAddress);

		// The management cache is initialized before the per-type cache services in the loop below
		// start.
		aggregatedCacheService.Initialize();
		foreach (var cacheService in cacheServices) {
			cacheService.Start();
		}

		// Error messages are registered before the window appears, so progress failures reported
		// from then on can use them.
		AddProgressErrorMessages();

		Log.Info("Showing Main Window");
		// Services started above run before the main window exists; those below start after it has
		// been shown.
		viewService.Show<AcsMainWindow>(acsMainWindowViewModel);
		Log.Info("Application started");

		// If Window is null, no deep-link message filter or hook is installed and no command-line
		// deep link is queued. deepLinkActionService.Start and deepLinkService.Start still run
		// further down.
		if (acsMainWindowViewModel.Window != null) {
			deepLinkService.ChangeMessageFilter(acsMainWindowViewModel.Window);
			deepLinkService.AddDeepLinkMessageHook(acsMainWindowViewModel.Window);
			deepLinkService.AddCommandLineDeepLinkToQueue();
		}
		firmwareCacheService.Start();
		automaticCheckForNewFirmwareService.Start();

		// Receives the main window view model, as the notification area does above and the
		// periodic settings save does below.
		installationVerifierDialogService.StartListeningForServerChanges(acsMainWindowViewModel);

		licenseSubscriptionService.Start();
		licenseInformationService.Start();
		licenseSplashService.Start();
		licenseConnectivityStatusService.Start();
		siteRegistrationService.Start();
		liveLogConcurrentObservableCollection.Start();
		periodicSaveSettingsService.Start(acsMainWindowViewModel);
		tabService.Start();
		keyboardService.Start();
		joystickService.Start();
		jogService.Start();
		keypadService.Start();
		// The default start's hot keys (its own guard returns in the tab start). Lazy: its handlers take the live view
		// control, an element that must not exist before InitLanguage above.
		hotkeyService.Value.Start();
		hotkeyCameraViewService.Start();
		clientCommandsReceiver.Start();
		clientJobScheduler.Start();
		iconCacheService.Start();
		deepLinkActionService.Start();
		deepLinkService.Start();
		playbackService.Start();
		telemetryService.Start();
		liveViewActionService.Start();
		monitorStartupService.Start();
		hotkeyHotspotService.Start();
		eventTypeCacheService.Start();
		eventCategoryCacheService.Start();
		// WMIMonitoringDisabled is read once at this point and passed to the monitor as it starts.
		resourceMonitor.Start(generalClientSettings.WMIMonitoringDisabled);
		// Font resolver registration is the last startup step.
		fontService.RegisterFontResolver();
	}

	/// <summary>
	/// First shutdown phase, run by App.OnExit on the UI thread before StopAsync. It closes the web
	/// view keep-alive browser and stops the jog, keypad and keyboard services. The joystick
	/// service is stopped later, in StopAsync.
	/// </summary>
	public void StopOnUIThread() {
		webView2EnvironmentHolder.CloseKeepAliveBrowser();
		jogService.Stop();
		keypadService.Stop();
		keyboardService.Stop();
	}

	/// <summary>
	/// Second shutdown phase, run by App.OnExit on a thread-pool thread while the UI thread waits.
	/// Steps run strictly one after another: if one throws, all later steps are skipped, including
	/// the settings save, and the returned task faults.
	/// </summary>
	public async Task StopAsync() {
		Log.Info("ApplicationService is stopping the application");
		// Resource monitoring stops first, then telemetry's stop is awaited before anything else
		// is stopped.
		resourceMonitor.Stop();
		await telemetryService.StopAsync();
		internetAvailabilityService.Stop();
		acsMainWindowContentSelector.Stop();
		postLogOnService.StopListeningForServerEvents();
		periodicSaveSettingsService.Stop();
		// Disposed rather than stopped. This service, along with the connect, proxy, session and
		// web browser endpoint services below, is ended here without Start having started it.
		ptzService.Dispose();
		foreach (var cacheService in cacheServices) {
			cacheService.Stop();
		}

		firmwareCacheService.Stop();
		automaticCheckForNewFirmwareService.Stop();
		telvonexConnectService.Cancel();
		proxyService.StopProxy();
		myTelvonexSessionService.Stop();
		joystickService.Stop();
		userSettingsService.Stop();
		// Saves settings after the user settings service has stopped and before the license, tab
		// and remaining services stop.
		applicationSettingsService.Save();
		licenseSubscriptionService.Stop();
		licenseInformationService.Stop();
		licenseSplashService.Stop();
		licenseConnectivityStatusService.Stop();
		siteRegistrationService.Stop();
		liveLogConcurrentObservableCollection.Stop();
		tabService.Stop();
		hotkeyCameraViewService.Stop();
		clientCommandsReceiver.Stop();
		clientJobScheduler.Stop();
		iconCacheService.Stop();
		deepLinkActionService.Stop();
		deepLinkService.Stop();
		playbackService.Stop();
		// Both asynchronous web stops are awaited in sequence near the end, after StopOnUIThread
		// has already closed the keep-alive browser.
		await webView2EnvironmentHolder.StopAsync();
		await webBrowserEndpointService.StopAsync();
		liveViewActionService.Stop();
		hotkeyHotspotService.Stop();
		eventTypeCacheService.Stop();
		eventCategoryCacheService.Stop();
		Log.Info("ApplicationService stopped the application");
	}

	/// <summary>
	/// Maps CommunicationException to a localized message that the progress error service shows for
	/// that exception type.
	/// </summary>
	private void AddProgressErrorMessages() {
		progressErrorMessageService.AddErrorMessage<CommunicationException>(Client.Properties.Resources.ProgressErrorMessage_CommunicationError_Pro);
	}

	private static void InitLanguage() {
		// Replaces the default FrameworkElement.Language, which WPF otherwise sets to en-US, with
		// the current culture's IETF tag, such as de-DE. Elements created afterwards then format
		// dates and numbers in that culture. OverrideMetadata throws if called again for the same
		// type, so this may run only once per process.
		FrameworkElement.LanguageProperty.OverrideMetadata(
			typeof(FrameworkElement),
			new FrameworkPropertyMetadata(
				XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

		// Sets the display text of the built-in Help command from the localized resources.
		ApplicationCommands.Help.Text = Resources.Help;
	}
}
