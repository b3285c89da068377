/*
 * Backs a client customization configuration page. The notification toggles read and write the
 * user settings object directly, and the telemetry toggle drives the static Telemetry switch.
 * OnLoaded builds a sorted language list and selection when the list is empty, then subscribes to
 * server connection changes. Each change to the Online state runs OnLoaded again, and OnUnloaded
 * detaches that handler. Changing the selected language from one non-null code to another saves it
 * as the preferred language and asks the user whether to restart the client.
 */
using Telvonex.Core.DependencyInjection;
namespace Client.Configuration.ClientPage.Private.Acm
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Application.ApplicationWindow;
    using Client.Application.Settings;
    using CA.Core.FeatureToggling;
    using CA.Core.Localization;
    using CA.Core.Telemetring;
    using Client.Configuration.Tab;

    [AcmOnly]
    public class AcmCustomizeControlViewModel : ClientConfigurationItemBase
    {
        private readonly IGeneralUserSettings generalUserSettings;
        /// <summary>
        /// Source of ServerConnectionStateChanged, which this page listens to between OnLoaded and
        /// OnUnloaded.
        /// </summary>
        private readonly IServerInformationService serverInformationService;
        private readonly ILocalizationService localizationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        /// <summary>
        /// Used only to restart the client after the user confirms a language change.
        /// </summary>
        private readonly IMainWindowViewModel acmMainWindowViewModel;
        /// <summary>
        /// Shows the restart question in RestartClient.
        /// </summary>
        private readonly IViewService viewService;

        public AcmCustomizeControlViewModel(
            IGeneralUserSettings generalUserSettings,
            IServerInformationService serverInformationService,
            ILocalizationService localizationService,
            IPreferredLanguageService preferredLanguageService,
            IMainWindowViewModel acmMainWindowViewModel,
            IViewService viewService)
        {
            this.generalUserSettings = generalUserSettings;
            this.serverInformationService = serverInformationService;
            this.localizationService = localizationService;
            this.preferredLanguageService = preferredLanguageService;
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.viewService = viewService;
        }

        /// <summary>
        /// Constant values, unlike Title and ToolTip, which are read from the resource strings on
        /// each access.
        /// </summary>
        public override string HelpIdentifier { get; } = @"customize_client.html";
        public override string AutomationId { get; } = @"customize_client_config_item";
        public override string Title => Properties.Resources.Configuration_Customize_Title;
        public override string ToolTip => Properties.Resources.Configuration_Customize_ToolTip;
        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.ClientGeneral;

        /// <summary>
        /// Whether or not the user wants alarm taskbar notifications.
        /// </summary>
        public bool IsAlarmsTaskbarNotificationEnabled
        {
            // The getter reads the user settings rather than the base store, so the settings
            // object holds the value shown; the setter both calls Set and writes the setting.
            get => this.generalUserSettings.IsAlarmsTaskbarNotificationEnabled;
            set
            {
                this.Set(value);
                this.generalUserSettings.IsAlarmsTaskbarNotificationEnabled = value;
            }
        }

        /// <summary>
        /// Whether or not the user wants tasks taskbar notifications.
        /// </summary>
        public bool IsTasksTaskbarNotificationEnabled
        {
            get => this.generalUserSettings.IsTasksTaskbarNotificationEnabled;
            set
            {
                this.Set(value);
                this.generalUserSettings.IsTasksTaskbarNotificationEnabled = value;
            }
        }

        /// <summary>
        /// Same pattern as the two taskbar toggles: read from and written to the user settings.
        /// </summary>
        public bool IsNotificationAreaEnabled
        {
            get => this.generalUserSettings.IsNotificationAreaEnabled;
            set
            {
                this.Set(value);
                this.generalUserSettings.IsNotificationAreaEnabled = value;
            }
        }

        /// <summary>
        /// Get or set the collection of languages available for selection.
        /// </summary>
        public IEnumerable<LanguageItemViewModel> Languages
        {
            get => this.Get<IEnumerable<LanguageItemViewModel>>();
            set
            {
                this.Set(value);
                // The language controls are enabled only with two or more entries; a null list
                // gives a null comparison, which is false. Example: one installed language gives
                // Count 1 and CanChangeLanguage false. Count() enumerates the sequence, and the
                // list from GetLanguageSelectionList is a deferred query, so each enumeration runs
                // GetInstalledLanguages again.
                this.CanChangeLanguage = value?.Count() > 1;
            }
        }

        /// <summary>
        /// Gets or sets whether the change language controls are enabled or not.
        /// </summary>
        public bool CanChangeLanguage
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string SelectedLanguage
        {
            get => this.Get<string>();
            set
            {
                // Computed before Set, because afterwards the getter returns the new value. Only a
                // change between two different non-null codes counts. Example: null to "en" is the
                // first load and does nothing more, while "en" to "de" saves the preference and
                // offers a restart.
                var stateChanged = value != this.SelectedLanguage && this.SelectedLanguage != null && value != null;
                this.Set(value);

                if (stateChanged)
                {
                    // The preference is saved before the prompt, so it stays saved even if the
                    // user declines the restart.
                    this.preferredLanguageService.UpdatePreferredLanguage(value);
                    this.RestartClient();
                }
            }
        }

        public bool IsTelemetryEnabled
        {
            // Reads the static Telemetry state, so the checkbox reflects the process-wide setting
            // rather than a per-page value.
            get => Telemetry.IsEnabled;
            set
            {
                this.Set(value);

                if (value)
                {
                    Telemetry.Enable();
                }
                else
                {
                    Telemetry.Disable();
                }
            }
        }

        /// <summary>
        /// True only while OnLoaded is running.
        /// </summary>
        public bool IsLoading
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override void OnLoaded()
        {
            try
            {
                this.IsLoading = true;

                // The list and selection are built only while the list is null or empty. Later
                // calls, including those from the Online handler, leave an existing list and
                // selection untouched.
                if (this.Languages == null || !this.Languages.Any())
                {
                    this.Languages = this.GetLanguageSelectionList();
                    // Clearing the selection first makes the next assignment a change from null.
                    // The SelectedLanguage setter treats that as initial, so loading the saved
                    // code neither saves it again nor prompts a restart.
                    this.SelectedLanguage = null;

                    // Fetch saved language code from local settings after server connect.
                    this.SelectedLanguage = this.localizationService.GetLanguageCodeSetting();
                }

                // Removing before adding keeps a single subscription even though OnLoaded runs
                // again on every Online event; without it, each reconnect would add another
                // handler.
                this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
                this.serverInformationService.ServerConnectionStateChanged += this.ServerInformationServiceOnServerConnectionStateChanged;
            }
            finally
            {
                // The finally block clears the flag even if building the list or reading the
                // setting throws.
                this.IsLoading = false;
            }
        }

        public override void OnUnloaded()
        {
            // Detaches the handler so that connection changes no longer reload this page while it
            // is unloaded.
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
        }

        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Only a change to Online runs OnLoaded again; this fills the language list only if it
            // is still empty and renews the single subscription.
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Online)
            {
                this.OnLoaded();
            }
        }

        private IEnumerable<LanguageItemViewModel> GetLanguageSelectionList()
        {
            // Each installed language becomes an item holding its display name and code; the items
            // are sorted by display name and the sequence is not materialized.
            var languages =
                from l in this.preferredLanguageService.GetInstalledLanguages()
                select new LanguageItemViewModel(l.DisplayName, l.LanguageCode);

            return languages.OrderBy(l => l.DisplayName);
        }

        private void RestartClient()
        {
            // The question box is owned by the application's main window, and only a Yes answer
            // restarts the client.
            var button = this.viewService.ShowMessageBox(
                Application.Current.MainWindow,
                Properties.Resources.CustomizeCommand_RestartClient,
                Properties.Resources.CustomizeCommand_RestartClient_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (button == MessageBoxResult.Yes)
            {
                // Any other answer leaves the client running with the new preference already
                // saved.
                Log.Info("Restarting client");
                this.acmMainWindowViewModel.Restart();
            }
        }
    }
}
