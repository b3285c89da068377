/*
 * Drives client startup and shutdown by calling injected services in a fixed order. Start
 * registers the arguments, upgrades and loads settings, sets the WPF culture and proxy, and
 * registers help. It then starts listeners, caches and firmware checks, and shows the main window
 * last. Stop saves help, user, window and application settings. The main-window view model is the
 * shared state: Start gives it its initial content and hands it to the notification area and the
 * window, and Stop reads it back to save the window settings.
 */
namespace FensaRia
{
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.Windows;
	using System.Windows.Input;
	using Telvonex.UI.Controls.Progress;
	using Telvonex.UI.Mvvm;
	using Client;
	using Client.Application.ApplicationArgument;
	using Client.Application.ApplicationWindow;
	using Client.Application.Help;
	using Client.Application.LogOn.Services;
	using Client.Common;
	using Client.Common.NotificationArea;
	using Client.Common.Firmware;
	using Client.Common.Settings;
	using Client.Configuration.Application.ServerLists;
	using Client.Management.Common.AggregatedCache;
	using CA.Core.FeatureToggling;
	using Client.Application.ApplicationWindow.Private.Acm;
	using Client.Properties;
	using Telvonex.Core.Logging;
	using CA.Core.RegistryUpgrade;
	using Client.Application.LogOnSystemServer;

	public class ApplicationService : IApplicationService
	{
		private readonly IProgressErrorMessageService progressErrorMessageService;
		private readonly IViewService viewService;
		/// <summary>
		/// The single main-window view model that this service passes to the notification area, the
		/// window and the window-settings save.
		/// </summary>
		private readonly IAcmMainWindowViewModel mimetoMainWindowViewModel;
		private readonly IApplicationArgumentsService applicationArgumentsService;
		private readonly IGlobalHelpCommandSetUp helpService;
		private readonly ILegacyHelpService legacyHelpService;
		private readonly IApplicationSettingsService applicationSettingsService;
		private readonly IMainWindowSettingsService mainWindowSettingsService;
		private readonly IPostLogOnService postLogOnService;
		private readonly IAggregatedCacheService aggregatedCacheService;
		private readonly IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService;
		private readonly INotificationAreaService notificationAreaService;
		private readonly ICacheInitializerAdapter cacheInitializerAdapter;
		private readonly IUserSettingsService userSettingsService;
		private readonly IAcmMainWindowContentSelector contentSelector;
		private readonly IDevelopmentFeatures developmentFeatures;

		public ApplicationService(
			IProgressErrorMessageService progressErrorMessageService,
			IViewService viewService,
			IAcmMainWindowViewModel mimetoMainWindowViewModel,
			IApplicationArgumentsService applicationArgumentsService,
			IGlobalHelpCommandSetUp helpService,
			ILegacyHelpService legacyHelpService,
			IAcmMainWindowContentSelector contentSelector,
			IApplicationSettingsService applicationSettingsService,
			IMainWindowSettingsService mainWindowSettingsService,
			IPostLogOnService postLogOnService,
			IAggregatedCacheService aggregatedCacheService,
			IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService,
			INotificationAreaService notificationAreaService,
			IDevelopmentFeatures developmentFeatures,
			ICacheInitializerAdapter cacheInitializerAdapter,
			IUserSettingsService userSettingsService)
		{
			this.progressErrorMessageService = progressErrorMessageService;
			this.viewService = viewService;
			this.mimetoMainWindowViewModel = mimetoMainWindowViewModel;
			this.applicationArgumentsService = applicationArgumentsService;
			this.helpService = helpService;
			this.legacyHelpService = legacyHelpService;
			this.applicationSettingsService = applicationSettingsService;
			this.mainWindowSettingsService = mainWindowSettingsService;
			this.postLogOnService = postLogOnService;
			this.aggregatedCacheService = aggregatedCacheService;
			this.automaticCheckForNewFirmwareService = automaticCheckForNewFirmwareService;
			this.notificationAreaService = notificationAreaService;
			this.developmentFeatures = developmentFeatures;
			this.cacheInitializerAdapter = cacheInitializerAdapter;
			this.userSettingsService = userSettingsService;
			this.contentSelector = contentSelector;
		}

		public void Start(IEnumerable<string> applicationArguments)
		{
			this.applicationArgumentsService.RegisterArguments(applicationArguments);

			Log.Info("Upgrade application settings, if necessary");
			// The upgrade runs before LoadOrCreate. It moves prior-version values into
			// Settings.Default and then loads the server lists and last-used servers from it, so
			// both lists come from the upgraded store.
			this.applicationSettingsService.UpgradeAndLoadDefault();
			Log.Info("Load application settings");
			this.applicationSettingsService.LoadOrCreate();

			InitLanguage();
			InitProxy();

			this.helpService.RegisterHelpCommand();

			// Content is assigned before the window is shown below, so the window opens on the
			// selector's initial content.
			this.mimetoMainWindowViewModel.MainWindowContent = this.contentSelector.InitialContent;
			this.postLogOnService.StartListeningForServerEvents();

			this.userSettingsService.Start();
			this.notificationAreaService.Initialize(this.mimetoMainWindowViewModel);
			this.aggregatedCacheService.Initialize();
			this.automaticCheckForNewFirmwareService.Start();
			this.AddProgressErrorMessages();

			// The cache initializer runs only when the SystemServer development feature is on.
			if (this.developmentFeatures.SystemServer)
			{
				this.cacheInitializerAdapter.Initialize();
			}

			// Open main window
			Log.Info("Showing Main Window");
			// Showing the window is the last step, after every service above has started, and it
			// receives the same view model.
			this.viewService.Show<AcmMainWindow>(this.mimetoMainWindowViewModel);
			Log.Info("Application started");
		}

		public void Stop()
		{
			// Stop ends with applicationSettingsService.Save, which writes the server lists into
			// Settings.Default and saves it, so that save runs after the other saves.
			this.legacyHelpService.SaveSettings();
			this.userSettingsService.Stop();

			Log.Info("Save main window properties");
			this.mainWindowSettingsService.SaveSettings(this.mimetoMainWindowViewModel);

			this.applicationSettingsService.Save();
		}

		private void AddProgressErrorMessages()
		{
			// Registers a localized message for CommunicationException with the progress error
			// service; no other exception type gets a message here.
			progressErrorMessageService.AddErrorMessage<CommunicationException>(Resources.ProgressErrorMessage_CommunicationError);
		}

		private static void InitLanguage()
		{
			// Overriding the default of FrameworkElement.LanguageProperty gives every element the
			// current culture's language, so WPF bindings format numbers and dates for the user's
			// culture instead of WPF's en-US default.
			FrameworkElement.LanguageProperty.OverrideMetadata(
				typeof(FrameworkElement),
				new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

			// The Help command's text comes from Resources, and Program sets its culture before
			// this runs.
			ApplicationCommands.Help.Text = Resources.Help;
		}

		private static void InitProxy()
		{
			// Takes the system (IE) proxy as the process-wide default.
			ConfigureProxy.Configure();
		}
	}
}
