/*
 * Backs the client settings configuration item. Each bound property reads from, and writes
 * straight through to, a service or stored setting, so a change in the view takes effect
 * immediately. OnLoaded fills the language list and sets the language and theme selections,
 * clearing each selection to null first so that the setters treat the next assignment as initial
 * and do not act on it. A later language change updates the preferred language, sends telemetry
 * when anonymous sharing is allowed, and asks whether to restart. A theme change is applied at
 * once. Autostart, telemetry sharing and verbose debug logging are passed to their own services.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using CA.Core.Localization;
using CA.Core.Telemetering;
using Client.Application.ApplicationWindow;
using Client.Application.Hotkey.Private;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Client.Configuration.Application.Settings;
using Client.Themes;
using CA.Core.Logging;
using Telvonex.Core.Logging;
using Telvonex.UI.Telemetry;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ClientPage.Private.Acs.General
{
    public class ClientCustomizeViewModel : ClientConfigurationItemBase
    {
        /// <summary>
        /// Provides SetAcsAutoStart, whose result decides whether the autostart choice is saved.
        /// </summary>
        private readonly IClientSettings clientSettings;
        private readonly ITelemetryConfigurationService telemetryConfigurationService;
        private readonly ILocalizationService localizationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly IThemeSwitchService themeSwitchService;
        private readonly IMainWindowViewModel acsMainWindowViewModel;
        private readonly IViewService viewService;
        private readonly IDebugLogService debugLogService;

        public ClientCustomizeViewModel(
            IClientSettings clientSettings,
            ICustomizationClientSettings customizationClientSettings,
            ITelemetryConfigurationService telemetryConfigurationService,
            ILocalizationService localizationService,
            IPreferredLanguageService preferredLanguageService,
            IThemeSwitchService themeSwitchService,
            IMainWindowViewModel acsMainWindowViewModel,
            IDebugLogService debugLogService,
            IViewService viewService)
        : base(viewService)
        {
            this.clientSettings = clientSettings;
            // Stored through the property rather than a field, so later reads such as
            // IsClientDebuggingEnabled go through Get.
            CustomizationClientSettings = customizationClientSettings;
            this.telemetryConfigurationService = telemetryConfigurationService;
            this.localizationService = localizationService;
            this.preferredLanguageService = preferredLanguageService;
            this.themeSwitchService = themeSwitchService;
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.viewService = viewService;
            this.debugLogService = debugLogService;
        }

        public override string HelpTopic
        {
            get { return "client-settings"; }
        }

        public override string AutomationId
        {
            get { return "client_customize_config_item"; }
        }

        public override string TelemetryName
        {
            get { return UserInteractionTelemetryResources.ClientSettings; }
        }

        public bool IsApplicationStartedOnStartup
        {
            // Reports the saved IsAutoStart flag, not the value last assigned.
            get { return Settings.Default.IsAutoStart; }
            set
            {
                // If SetAcsAutoStart fails, a message box is shown and the setter returns before
                // saving, so the stored flag and the bound value stay unchanged.
                if (!this.clientSettings.SetAcsAutoStart(value))
                {
                    viewService.ShowMessageBoxWithTelemetry(
                        System.Windows.Application.Current.MainWindow, 
                        Resources.CustomizeCommand_FailedToSetRegistry,
                        Resources.Configuration_Customize_Title, 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Information,
                        UserInteractionTelemetryResources.FailedToUpdateSettings);
                    return;
                }

                // Saved only after SetAcsAutoStart succeeded, which keeps the stored flag in line
                // with what was applied.
                Settings.Default.IsAutoStart = value;
                Settings.Default.Save();
                Set(value);
            }
        }

        public override string Title
        {
            get { return Resources.ClientSettings; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_ClientSettings_ToolTip; }
        }

        public override ConfigureItemId NavigationId
        {
            get { return ConfigureItemId.ClientSettings; }
        }

        public bool IsAnyControlBoardDeviceAttached
        {
            // Queried fresh on each read; true if a joystick, keypad or jog shuttle is attached.
            get { return TelvonexJoystick.IsDeviceAttached() || TelvonexKeypad.IsDeviceAttached() || TelvonexJogShuttle.IsDeviceAttached(); }
        }

        public bool IsSpaceMouseAttached
        {
            get { return TelvonexJoystick.IsSpaceMouseAttached(); }
        }

        public ICustomizationClientSettings CustomizationClientSettings
        {
            get { return Get<ICustomizationClientSettings>(); }
            set { Set(value); }
        }

        public IEnumerable<LanguageItemViewModel> Languages
        {
            get => Get<IEnumerable<LanguageItemViewModel>>();
            set
            {
                Set(value);
                // CanChangeLanguage is true only for two or more entries, so null, an empty list
                // or a single installed language gives false.
                CanChangeLanguage = value != null && value.Count() > 1;
            }
        }

        public bool CanChangeLanguage
        {
            get => Get<bool>(); set => Set(value);
        }

        public string SelectedLanguage
        {
            get { return Get<string>(); }
            set
            {
                // Examples: "en" to "de" counts as a switch; null to "en" (initial load), "en" to
                // "en" and "en" to null do not.
                var hasSwitchedLanguage = SelectedLanguage != null && value != SelectedLanguage && SelectedLanguage != null && value != null;
                // Set runs even when no switch is detected, so the stored selection always follows
                // the assignment.
                Set(value);

                if (!hasSwitchedLanguage)
                {
                    return;
                }

                // Read before the update so the telemetry event can carry both the previous and
                // the new language.
                var oldLanguage = preferredLanguageService.TryGetPreferredLanguage();
                preferredLanguageService.UpdatePreferredLanguage(value);
                TrackUpdatedPreferredLanguage(oldLanguage, value);
                // The preferred language is already updated at this point; the prompt only decides
                // whether the client restarts now.
                RestartClient(Resources.CustomizeCommand_RestartClient);
            }
        }

        public IEnumerable<IThemeBase> Themes
        {
            get { return this.themeSwitchService.GetThemes(); }
        }

        public string SelectedTheme
        {
            get { return Get<string>(); }
            set
            {
                // Same rule as SelectedLanguage: SetTheme runs only when a non-null theme replaces
                // a different non-null theme, so the null-then-registry sequence in OnLoaded does
                // not reapply it.
                var hasSwitchedTheme = SelectedTheme != null && value != SelectedTheme && SelectedTheme != null && value != null;
                Set(value);

                if (hasSwitchedTheme)
                {
                    this.themeSwitchService.SetTheme(value);
                }
            }
        }

        public bool MayShareAnonymousData
        {
            // Reads the service's current state, so the bound value reflects Enable or Disable
            // rather than the value passed to Set.
            get { return telemetryConfigurationService.CanShareAnonymousData; }
            set
            {
                Set(value);

                if (value)
                {
                    telemetryConfigurationService.Enable();
                }
                else
                {
                    telemetryConfigurationService.Disable();
                }
            }
        }

        public bool IsClientDebuggingEnabled
        {
            // Read from CustomizationClientSettings. The setter acts only through debugLogService:
            // true turns on verbose logs, and false restores the original log settings.
            get { return CustomizationClientSettings.IsClientDebuggingEnabled; }
            set
            {
                Set(value);
                if (value)
                {
                    debugLogService.EnableVerboseLogs();
                }
                else
                {
                    debugLogService.RevertToOriginalSettings();
                }
            }
        }

        public bool IsUsingCustomDebugLogConfigurationFile
        {
            get
            {
                return debugLogService.IsUsingCustomFile();
            }
        }

        /// <summary>
        /// Shown to every user, whatever their permissions.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions) => true;
        
        public override object[] GetFilterableObjects()
        {
            // Title, tooltip, group and the page's section captions are returned as the objects
            // this item can be filtered by.
            return new List<object>
            {
                Title,
                ToolTip,
                Group,
                Resources.ClientCustomizeViewModel_Theme,
                Resources.ClientCustomizeView_General,
                Resources.ClientCustomizeViewModel_LiveView,
                Resources.ClientCustomizeViewModel_Language,
                Resources.GeneralSetting_Feedback
            }.ToArray();
        }

        public override void OnLoaded()
        {
            // Languages are built only when the list is null or empty, so later loads keep both
            // the list and the current selection.
            if (Languages == null || !Languages.Any())
            {
                Languages = GetLanguageSelectionList();
                // Clearing first makes the next assignment count as initial. Because the old value
                // is null, hasSwitchedLanguage is false and no restart prompt appears.
                SelectedLanguage = null;
                SelectedLanguage = localizationService.GetLanguageCodeSetting();
            }

            // The theme is reset on every load, again through null, so the registry value is shown
            // without calling SetTheme.
            SelectedTheme = null;
            SelectedTheme = themeSwitchService.GetThemeFromRegistry();
        }

        private IEnumerable<LanguageItemViewModel> GetLanguageSelectionList()
        {
            // Each installed language becomes a display name and code pair, sorted by display
            // name. The result is a deferred query, so each enumeration asks the service again.
            return preferredLanguageService.GetInstalledLanguages()
                .Select(l => new LanguageItemViewModel(l.DisplayName, l.LanguageCode))
                .OrderBy(l => l.DisplayName);
        }

        private void RestartClient(string message)
        {
            var res = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, message, Resources.CustomizeCommand_RestartClient_Title, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.RestartApplication);
            // Any answer other than Yes returns without restarting.
            if (res != MessageBoxResult.Yes)
            {
                return;
            }

            Log.Info("Restarting client");
            this.acsMainWindowViewModel.Restart();
        }

        private void TrackUpdatedPreferredLanguage(string oldLanguage, string newLanguage)
        {
            // No event is sent unless anonymous data sharing is allowed.
            if (!this.telemetryConfigurationService.CanShareAnonymousData)
            {
                return;
            }

            var properties = new TelemetryProperties { [TelemetryProperty.OldLanguage] = oldLanguage, [TelemetryProperty.NewLanguage] = newLanguage };
            Telemetry.Event(TelemetryCategory.UIInteraction, "LanguageChange", properties);
        }
    }
}
