/*
 * A configuration page for client customization, with three taskbar and notification-area toggles
 * that read and write the general user settings directly, a language picker and a telemetry
 * switch. OnLoaded fills the language list once, reselects the stored language code, and
 * subscribes to server connection changes; an UpgradableConnection event runs OnLoaded again.
 * Picking a different language stores it as the preferred language and asks the user whether to
 * restart through the main window view model. In OnLoaded, the language is set to null and then to
 * the stored code, so the change guard in SelectedLanguage blocks the restart prompt while
 * loading. OnUnloaded removes the subscription.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
#region using

using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Application.ApplicationWindow;
using Client.Configuration.Workspace;
using Client.Properties;

using CA.Core.Localization;
using CA.Core.FeatureToggling;
using CA.Core.Telemetring;

using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;

using Microsoft.Practices.Composite.Events;

#endregion

namespace Client.Configuration.ClientTab.Private.Acm
{
    [AcmOnly]
    public class AcmCustomizeControlViewModel : ClientConfigurationItemBase
    {
        #region fields

        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IServerInformationService serverInformationService;
        private readonly ILocalizationService localizationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly IAcmMainWindowViewModel acmMainWindowViewModel;

        private readonly Telvonex.UI.Mvvm.IViewService viewService;
        #endregion

        /// <summary>
        /// Only stores the dependencies; no settings or languages are loaded until OnLoaded runs.
        /// </summary>
        public AcmCustomizeControlViewModel(IGeneralUserSettings generalUserSettings, IServerInformationService serverInformationService, ILocalizationService localizationService, IPreferredLanguageService preferredLanguageService, IAcmMainWindowViewModel acmMainWindowViewModel, Telvonex.UI.Mvvm.IViewService viewService)
        {
            this.generalUserSettings = generalUserSettings;
            this.serverInformationService = serverInformationService;
            this.localizationService = localizationService;
            this.preferredLanguageService = preferredLanguageService;
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.viewService = viewService;
        }

        #region properties

        public override string HelpIdentifier
        {
            get
            {
                return "customize_client.html";
            }
        }

        public override string Title
        {
            get { return Resources.Configuration_Customize_Title; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_Customize_ToolTip; }
        }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.ClientGeneral; }
        }

        public bool IsAlarmsTaskbarNotificationEnabled
        {
            // The getter reads the settings object, not the base store, so the settings stay the
            // source of truth; the setter passes the value to the base Set and then writes it
            // through to the settings.
            get { return this.generalUserSettings.IsAlarmsTaskbarNotificationEnabled; }
            set
            {
                this.Set(value);
                this.generalUserSettings.IsAlarmsTaskbarNotificationEnabled = value;
            }
        }

        public bool IsTasksTaskbarNotificationEnabled
        {
            get { return this.generalUserSettings.IsTasksTaskbarNotificationEnabled; }
            set
            {
                this.Set(value);
                this.generalUserSettings.IsTasksTaskbarNotificationEnabled = value;
            }
        }

        public bool IsNotificationAreaEnabled
        {
            get { return this.generalUserSettings.IsNotificationAreaEnabled; }
            set
            {
                this.Set(value);
                this.generalUserSettings.IsNotificationAreaEnabled = value;
            }
        }

        public IEnumerable<LanguageItemViewModel> Languages
        {
            get { return this.Get<IEnumerable<LanguageItemViewModel>>(); }
            set
            {
                this.Set(value);
                // The language switch is enabled only when there are at least two languages, so a
                // null or one-item list gives false. This Count() runs the list's deferred query
                // once.
                this.CanChangeLanguage = value != null ? value.Count() > 1 : false;
            }
        }

        public bool CanChangeLanguage
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public string SelectedLanguage
        {
            get { return this.Get<string>(); }
            set
            {
                // This is computed before Set, because Set changes what the getter returns. A
                // change counts only when the old and new values are both non-null and differ, so
                // setting the first value from null, or clearing to null, never stores a
                // preference or asks for a restart.
                var languageChanged = value != this.SelectedLanguage && this.SelectedLanguage != null && value != null;
                this.Set(value);
                if (languageChanged)
                {
                    // The preference is saved before the prompt, so it stays stored even if the
                    // user answers No.
                    this.preferredLanguageService.UpdatePreferredLanguage(value);
                    this.RestartClient();
                }
            }
        }

        public bool IsTelemetryEnabled
        {
            get
            {
                // Reads the global Telemetry state, not the base store, and the setter turns that
                // global state on or off.
                return Telemetry.IsEnabled;
            }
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

        public bool IsLoading
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }
        #endregion

        #region event handlers

        public override void OnLoaded()
        {
            try
            {
                // IsLoading is true for the whole load and is reset in the finally block, even if
                // a step throws.
                this.IsLoading = true;

                // The list is filled only when it is null or empty, so later runs (for example
                // from the connection handler) keep the current list and selection.
                if (this.Languages == null || !this.Languages.Any())
                {
                    this.Languages = this.GetLanguageSelectionList();

                    //This is needed to update the combobox with correct value in the combobox. If this is not done we don't get a full update
                    this.SelectedLanguage = null; //This must be done because the set only fires if the value changes

                    this.SelectedLanguage = this.localizationService.GetLanguageCodeSetting();
                }

                // Removing the handler before adding it keeps exactly one subscription when
                // OnLoaded runs more than once, including runs started by this handler.
                this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
                this.serverInformationService.ServerConnectionStateChanged += this.ServerInformationServiceOnServerConnectionStateChanged;
            }
            finally
            {
                this.IsLoading = false;
            }
        }

        public override void OnUnloaded()
        {
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
        }

        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Only the UpgradableConnection state reloads the page; every other state is ignored.
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.UpgradableConnection)
            {
                this.OnLoaded();
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Both queries are deferred, so each enumeration of the result (by the Count() in
        /// Languages and by the bound list) calls GetInstalledLanguages again. Items are sorted by
        /// DisplayName with the default string ordering.
        /// </summary>
        private IEnumerable<LanguageItemViewModel> GetLanguageSelectionList()
        {
            var items = from l in this.preferredLanguageService.GetInstalledLanguages()
                        select new LanguageItemViewModel(l.DisplayName, l.LanguageCode);

            var languages = from l in items
                            orderby l.DisplayName ascending
                            select l;

            return languages;
        }

        private void RestartClient()
        {
            // The message box is owned by the application's current main window. Only Yes
            // restarts; any other answer leaves the new preference stored without restarting.
            if (this.viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Resources.CustomizeCommand_RestartClient, Resources.CustomizeCommand_RestartClient_Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Log.Info("Restarting client");
                acmMainWindowViewModel.Restart();
            }
        }

        #endregion
    }
}
