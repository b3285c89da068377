/*
 * Brings the client's services up in a fixed order when the WPF application starts and takes them
 * down when it exits. The constructor only keeps references to its collaborators, so no work
 * happens until Start runs. Start registers the command-line arguments, upgrades and loads
 * settings, and sets the language and proxy. It then starts the server-event, cache, log, firmware
 * and server-selection services, shows the main window, and enables keyboard handling last. Stop
 * halts the services that have a Stop call and saves help, user and application settings for the
 * final time.
 */
using Telvonex.Core.Logging;
using Client;
using Client.Application.ApplicationArgument;
using Client.Application.ApplicationWindow;
using Client.Application.Help;
using Client.Application.LogOn.Services;
using Client.Common;
using Client.Common.ClientRegistry;
using Client.Common.Firmware;
using Client.Common.Firmware.FirmwareListFetch;
using Client.Common.NotificationArea;
using Client.Common.Settings;
using Client.Common.UI.Controls.ServerSelection;
using Client.Logs;
using Client.Management.Common.AggregatedCache;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Telvonex.Web.Firmware;
using Client.Application.Settings;
using Client.Common.UI.Controls.ServerSelection.Private;
using Client.Application.Hotkey;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings.CertificatePinning;
using Client.Configuration.Application.Settings;

namespace FensaRia
{
    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// Passed to the firmware list fetcher together with the API root address when Start
        /// initializes it.
        /// </summary>
        private const string FirmwareApiKey = "FIRMWARE_API_KEY_PLACEHOLDER";

        private readonly IClientRegistryAccessor registryAccessor;
        private readonly IFirmwareService firmwareService;
        private readonly IFirmwareListFetcher firmwareListFetcher;
        private readonly IConfigServerSelectionService configServerSelectionService;
        private readonly IProgressErrorMessageService progressErrorMessageService;
        private readonly IViewService viewService;
        private readonly IMainWindowViewModel acmMainWindowViewModel;
        private readonly IApplicationArgumentsService applicationArgumentsService;
        private readonly IGlobalHelpCommandSetUp helpService;
        private readonly ILegacyHelpService legacyHelpService;
        private readonly IApplicationSettingsService applicationSettingsService;
        private readonly IPostLogOnService postLogOnService;
        private readonly IAggregatedCacheService aggregatedCacheService;
        private readonly IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService;
        private readonly IFirmwareCacheService firmwareCacheService;
        private readonly INotificationAreaService notificationAreaService;
        private readonly IUserSettingsService userSettingsService;
        private readonly IAggregatedLogService aggregatedLogService;
        private readonly IKeyboardService keyboardService;
        private readonly IPeriodicSaveSettingsService periodicSaveSettingsService;
        private readonly IMainWindowContentSelector contentSelector;

        /// <summary>
        /// All twenty-one services come from the container when Program resolves
        /// IApplicationService; nothing here starts or calls them.
        /// </summary>
        public ApplicationService(
            IClientRegistryAccessor registryAccessor,
            IFirmwareService firmwareService,
            IFirmwareListFetcher firmwareListFetcher,
            IConfigServerSelectionService configServerSelectionService,
            IProgressErrorMessageService progressErrorMessageService,
            IViewService viewService,
            IMainWindowViewModel acmMainWindowViewModel,
            IApplicationArgumentsService applicationArgumentsService,
            IGlobalHelpCommandSetUp helpService,
            ILegacyHelpService legacyHelpService,
            IMainWindowContentSelector contentSelector,
            IApplicationSettingsService applicationSettingsService,
            IPostLogOnService postLogOnService,
            IAggregatedCacheService aggregatedCacheService,
            IAutomaticCheckForNewFirmwareService automaticCheckForNewFirmwareService,
            IFirmwareCacheService firmwareCacheService,
            INotificationAreaService notificationAreaService,
            IUserSettingsService userSettingsService,
            IAggregatedLogService aggregatedLogService,
            IKeyboardService keyboardService,
            IPeriodicSaveSettingsService periodicSaveSettingsService)
        {
            this.registryAccessor = registryAccessor;
            this.firmwareService = firmwareService;
            this.firmwareListFetcher = firmwareListFetcher;
            this.configServerSelectionService = configServerSelectionService;
            this.progressErrorMessageService = progressErrorMessageService;
            this.viewService = viewService;
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.applicationArgumentsService = applicationArgumentsService;
            this.helpService = helpService;
            this.legacyHelpService = legacyHelpService;
            this.applicationSettingsService = applicationSettingsService;
            this.postLogOnService = postLogOnService;
            this.aggregatedCacheService = aggregatedCacheService;
            this.automaticCheckForNewFirmwareService = automaticCheckForNewFirmwareService;
            this.firmwareCacheService = firmwareCacheService;
            this.notificationAreaService = notificationAreaService;
            this.userSettingsService = userSettingsService;
            this.aggregatedLogService = aggregatedLogService;
            this.keyboardService = keyboardService;
            this.periodicSaveSettingsService = periodicSaveSettingsService;
            this.contentSelector = contentSelector;
        }

        public void Start(IEnumerable<string> applicationArguments)
        {
            applicationArgumentsService.RegisterArguments(applicationArguments);

            Log.Info("Upgrade application settings, if necessary");
            // Upgrade runs before LoadOrCreate because it migrates the previous version's stored
            // settings and fills the server lists, last-used servers and pinned certificates from
            // them; the load that follows then sees the migrated values.
            applicationSettingsService.UpgradeAndLoadDefault();

            Log.Info("Load application settings");
            applicationSettingsService.LoadOrCreate();

            // Language and proxy are set before any of the services below start; InitLanguage may
            // run only once per process, because WPF rejects a second metadata override for the
            // same type.
            InitLanguage();
            InitProxy();

            helpService.RegisterHelpCommand();
            contentSelector.Start();
            postLogOnService.StartListeningForServerEvents();
            userSettingsService.Start();
            // The notification area, and later periodic saving, receive the main window view model
            // before that window is shown.
            notificationAreaService.Initialize(acmMainWindowViewModel);

            string firmwareApiRootAddress;
            // The registry value under FirmwareApiRootAddress is used when present, else the
            // literal passed as default; new Uri throws UriFormatException for a relative or
            // malformed value, which aborts Start.
            registryAccessor.TryGet(RegistryKeys.FirmwareApiRootAddress, out firmwareApiRootAddress, "https://firmware-gateway.example/info-ext/pubapi/v2/firmwares");
            firmwareListFetcher.Initialize(FirmwareApiKey, new Uri(firmwareApiRootAddress));
            aggregatedCacheService.Initialize();
            aggregatedLogService.Start();

            // Server selection, the firmware cache and the automatic firmware check start only
            // after the fetcher and caches above are initialized.
            configServerSelectionService.Start();
            firmwareCacheService.Start();
            automaticCheckForNewFirmwareService.Start();
            AddProgressErrorMessages();

            periodicSaveSettingsService.Start(acmMainWindowViewModel);

            Log.Info("Showing Main Window");
            // The window is shown only after every background service is running, and keyboard
            // handling is started only once the window exists.
            viewService.Show<AcmMainWindow>(acmMainWindowViewModel);
            Log.Info("Application started");

            keyboardService.Start();
        }

        public void Stop()
        {
            // Periodic saving is stopped before the legacy help, user and application settings are
            // saved for the last time.
            contentSelector.Stop();
            periodicSaveSettingsService.Stop();
            firmwareCacheService.Stop();
            automaticCheckForNewFirmwareService.Stop();
            legacyHelpService.SaveSettings();
            userSettingsService.Stop();
            // Runs after userSettingsService.Stop and copies server lists, last-used servers and
            // pinned certificates into the stored settings before writing them.
            applicationSettingsService.Save();
            keyboardService.Stop();
            aggregatedLogService.Stop();
            configServerSelectionService.Stop();
        }

        private void AddProgressErrorMessages()
        {
            // Maps CommunicationException to the localized communication-error string; no other
            // exception type is registered here.
            progressErrorMessageService.AddErrorMessage<CommunicationException>(Client.Properties.Resources.ProgressErrorMessage_CommunicationError);
        }

        private static void InitLanguage()
        {
            // By default WPF elements use en-US for their Language whatever the thread culture is;
            // overriding the metadata on FrameworkElement makes bindings format with the current
            // culture's IETF tag, so that under de-DE the value 1.5 is shown as 1,5.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Gives the built-in Help command its localized caption.
            ApplicationCommands.Help.Text = Client.Properties.Resources.Help;
        }

        private static void InitProxy()
        {
            ConfigureProxy.Configure();
        }
    }
}
