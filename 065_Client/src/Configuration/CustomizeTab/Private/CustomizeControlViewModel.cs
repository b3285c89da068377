/*
 * Backs the customize tab: three notification toggles and a language choice, edited in bound
 * properties and written to application settings only by the set command. OnLoaded reads the
 * stored values into the properties and copies them into the current* snapshot fields.
 * IsCustomizeSettingsChanged compares the properties with those snapshots, cancel copies the
 * snapshots back, and set writes the properties to settings and refreshes the snapshots. A changed
 * language is passed to the preferred-language service and followed by a restart prompt. Each
 * reconnect to a server runs OnLoaded again, which replaces unsaved edits.
 */
namespace Client.Configuration.CustomizeTab.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using CA.Core.Localization;

    using Client.Application.ApplicationWindow;

    public class CustomizeControlViewModel : ViewModelBase, ICustomizeControlViewModel
    {
        private readonly ILocalizationService localizationService;

        private readonly IPreferredLanguageService preferredLanguageService;

        private readonly IAcmMainWindowViewModel acmMainWindowViewModel;

        private readonly IViewService viewService;

        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Snapshots of the last loaded or committed values. They are the baseline for change
        /// detection and what cancel restores.
        /// </summary>
        private bool currentIsAlarmsTaskbarNotificationEnabled;

        private bool currentIsTasksTaskbarNotificationEnabled;

        private bool currentIsNotificationAreaEnabled;

        /// <summary>
        /// Language code in effect when loaded. Set compares against it to detect a language
        /// change, and cancel restores the selection to it.
        /// </summary>
        private string currentLanguage;

        /// <summary>
        /// False until OnLoaded has filled the snapshots and again after unload, which keeps
        /// IsCustomizeSettingsChanged false in those periods.
        /// </summary>
        private bool isSettingsLoaded;

        #region Constructor

        public CustomizeControlViewModel(
            IServerInformationService serverInformationService, 
            ILocalizationService localizationService, 
            IPreferredLanguageService preferredLanguageService, 
            IAcmMainWindowViewModel acmMainWindowViewModel, 
            IViewService viewService)
        {
            this.serverInformationService = serverInformationService;
            this.localizationService = localizationService;
            this.preferredLanguageService = preferredLanguageService;
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.viewService = viewService;

            this.CancelCustomizeSettingsCommand = new RelayCommand(this.CancelCustomizeSettings);
            this.SetCustomizeSettingsCommand = new RelayCommand(this.SetCustomizeSettings);
        }
        #endregion

        #region Properties

        public bool IsAlarmsTaskbarNotificationEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
                // The change flag is computed and has no stored value of its own, so notifying
                // every property keeps bindings to it up to date.
                this.NotifyAllPropertiesChanged();
            }
        }

        public bool IsTasksTaskbarNotificationEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public bool IsNotificationAreaEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public IEnumerable<LanguageItemViewModel> Languages
        {
            get
            {
                return this.Get<IEnumerable<LanguageItemViewModel>>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool CanChangeLanguage
        {
            get
            {
                // Switching is offered only with more than one installed language. Count()
                // enumerates the unmaterialized ordered query behind Languages on each read.
                return this.Languages != null && this.Languages.Count() > 1;
            }
        }

        public string SelectedLanguage
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsLoading
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public ICommand CancelCustomizeSettingsCommand { get; private set; }

        public ICommand SetCustomizeSettingsCommand { get; private set; }

        public bool IsCustomizeSettingsChanged
        {
            get
            {
                // Example: loaded with alarms on, then the user clears it, so the property is
                // false against a true snapshot and this returns true. Language is not compared,
                // so an edit to the language alone leaves this false.
                return this.isSettingsLoaded &&
                (this.IsAlarmsTaskbarNotificationEnabled != this.currentIsAlarmsTaskbarNotificationEnabled ||
                this.IsTasksTaskbarNotificationEnabled != this.currentIsTasksTaskbarNotificationEnabled ||
                this.IsNotificationAreaEnabled != this.currentIsNotificationAreaEnabled);
            }
        }
        #endregion

        #region Implements on ViewModelBase

        public override void OnLoaded()
        {
            // IsLoading is true only while this synchronous refresh runs.
            this.IsLoading = true;

            this.currentLanguage = this.localizationService.GetLanguageCode();
            // The selection starts at the active language, so set sees no language change unless
            // the user picks another.
            this.SelectedLanguage = this.currentLanguage;

            this.Languages = this.GetLanguageSelectionList();

            // Removing before adding keeps a single subscription, because OnLoaded runs again on
            // every reconnect while the control is still loaded.
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
            this.serverInformationService.ServerConnectionStateChanged += this.ServerInformationServiceOnServerConnectionStateChanged;

            // Each property is set before its snapshot. On first load isSettingsLoaded is still
            // false here, so the brief mismatch is not reported as a change.
            this.IsAlarmsTaskbarNotificationEnabled = Properties.Settings.Default.IsAlarmsTaskbarNotificationEnabled;
            this.currentIsAlarmsTaskbarNotificationEnabled = this.IsAlarmsTaskbarNotificationEnabled;

            this.IsTasksTaskbarNotificationEnabled = Client.Properties.Settings.Default.IsTasksTaskbarNotificationEnabled;
            this.currentIsTasksTaskbarNotificationEnabled = this.IsTasksTaskbarNotificationEnabled;

            this.IsNotificationAreaEnabled = Properties.Settings.Default.IsNotificationAreaEnabled;
            this.currentIsNotificationAreaEnabled = this.IsNotificationAreaEnabled;

            // Set only after all three snapshots match their properties, so enabling change
            // detection reports false at first.
            this.isSettingsLoaded = true;

            this.IsLoading = false;
        }

        public override void OnUnloaded()
        {
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
            // Dropping the flag makes IsCustomizeSettingsChanged false while unloaded, and the
            // next OnLoaded sets it again.
            this.isSettingsLoaded = false;
        }
        #endregion

        #region Private methods

        #region CommandHandler

        private void CancelCustomizeSettings()
        {
            Log.Info("ControlEvent - Cancel Customize");

            // Copies the snapshots back. Each setter notifies all properties, so the change flag
            // returns to false. Stored settings are left untouched.
            this.IsAlarmsTaskbarNotificationEnabled = this.currentIsAlarmsTaskbarNotificationEnabled;
            this.IsNotificationAreaEnabled = this.currentIsNotificationAreaEnabled;
            this.IsTasksTaskbarNotificationEnabled = this.currentIsTasksTaskbarNotificationEnabled;
            this.SelectedLanguage = this.currentLanguage;
        }

        private void SetCustomizeSettings()
        {
            Log.Info("ControlEvent - Set Customize");

            // Only the in-memory settings object is written here; this method never calls its
            // Save.
            Properties.Settings.Default.IsAlarmsTaskbarNotificationEnabled = this.IsAlarmsTaskbarNotificationEnabled;
            this.currentIsAlarmsTaskbarNotificationEnabled = this.IsAlarmsTaskbarNotificationEnabled;

            Properties.Settings.Default.IsTasksTaskbarNotificationEnabled = this.IsTasksTaskbarNotificationEnabled;
            this.currentIsTasksTaskbarNotificationEnabled = this.IsTasksTaskbarNotificationEnabled;

            Properties.Settings.Default.IsNotificationAreaEnabled = this.IsNotificationAreaEnabled;
            this.currentIsNotificationAreaEnabled = this.IsNotificationAreaEnabled;

            // The snapshot fields raise no notifications themselves, so this refresh is what makes
            // IsCustomizeSettingsChanged report false after committing.
            this.NotifyAllPropertiesChanged();

            // Language is handled apart from the toggles. The service update and restart prompt
            // happen only when the selection differs from the loaded code.
            if (this.SelectedLanguage != this.currentLanguage)
            {
                this.preferredLanguageService.UpdatePreferredLanguage(this.SelectedLanguage);
                // The snapshot is updated before the prompt, so declining the restart still counts
                // the language as committed, and cancel will not revert it.
                this.currentLanguage = this.SelectedLanguage;
                this.RestartClient();
            }
        }
        #endregion

        #region Languages

        private IEnumerable<LanguageItemViewModel> GetLanguageSelectionList()
        {
            // Sorted by display name. The query is returned without being materialized.
            var languages = this.preferredLanguageService.GetInstalledLanguages()
                .Select(l => new LanguageItemViewModel(l.DisplayName, l.LanguageCode)).OrderBy(l => l.DisplayName);

            return languages;
        }
        #endregion

        #region EventHandler

        private void ServerInformationServiceOnServerConnectionStateChanged(
            object sender, 
            ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Only a transition into Connected reloads, and other states are ignored. Reloading
            // overwrites any unsaved edits with the stored values.
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
            {
                this.OnLoaded();
            }
        }
        #endregion

        #region Misc.

        private void RestartClient()
        {
            var result = this.viewService.ShowMessageBox(
                this, 
                Properties.Resources.CustomizeCommand_RestartClient, 
                Properties.Resources.CustomizeCommand_RestartClient_Title, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Question);

            // Any answer other than Yes leaves the client running.
            if (result == MessageBoxResult.Yes)
            {
                Log.Info("Restarting client");
                this.acmMainWindowViewModel.Restart();
            }
        }
        #endregion
        #endregion
    }
}
