/*
 * Backs the client's general settings page: startup behaviour, startup server, view and workspace,
 * language, theme, client structure and telemetry. Each property setter writes its choice straight
 * to the store it belongs to: application settings, the registry, user-settings objects, or the
 * language, theme and telemetry services. Some setters then offer a client restart. OnLoaded
 * subscribes to server events and fills the page through UpdateValues, which builds the server
 * list, picks the startup server (which loads that server's views through PopulateViews) and then
 * loads the workspaces. OnUnloaded must detach the same four handlers, and full-screen
 * availability is recomputed whenever the startup-workspace choice changes.
 */
using Client.Configuration.Tab;
using Client.Views.Settings;
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache;
using Client.Common.ClientRegistry;
using Client.Configuration.Application.Settings;
using Client.Configuration.Workspace;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using Client.Tabs.Settings;
using Client.Themes;
using CA.Core.Localization;
using CA.Core.Telemetring;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Settings = Client.Properties.Settings;

namespace Client.Configuration.ClientTab.Private.Acs.General
{
    [AcsOnly]
    public class ClientCustomizeViewModel : ClientConfigurationItemBase
    {
        private readonly ILocalizationService localizationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly IThemeSwitchService themeSwitchService;
        private readonly IAcsMainWindowViewModel acsMainWindowViewModel;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IClientRegistryAccessor registryAccessor;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IServerInformationService serverInformationService;
        private readonly IWorkspaceService workspaceService;
        private readonly ICacheService cacheService;

        /// <summary>
        /// Holds the user's ShowAsFullScreen choice while the full-screen option is disabled; null
        /// means nothing is held. Only SetFullScreenOptionAvailability reads or writes it.
        /// </summary>
        private bool? savedIsShowInFullScreen;

        /// <summary>
        /// Receives every collaborator by injection and starts the three list properties as empty
        /// lists. This gives bindings, and PopulateViews (which calls Views.Clear), non-null
        /// collections before OnLoaded fills them.
        /// </summary>
        public ClientCustomizeViewModel(IDispatcherService dispatcherService, IClientRegistryAccessor registryAccessor, ITabUserSettings tabUserSettings,
            IGeneralUserSettings generalUserSettings, ILiveViewUserSettings liveViewUserSettings, IServerSelectionService serverSelectionService, IServerInformationService serverInformationService,
            IWorkspaceService workspaceService, ICacheService cacheService, ILocalizationService localizationService, IPreferredLanguageService preferredLanguageService,
            IThemeSwitchService themeSwitchService, IAcsMainWindowViewModel acsMainWindowViewModel, IViewService viewService)
        {
            TabUserSettings = tabUserSettings;
            GeneralUserSettings = generalUserSettings;
            LiveViewUserSettings = liveViewUserSettings;
            this.dispatcherService = dispatcherService;
            this.registryAccessor = registryAccessor;
            this.serverSelectionService = serverSelectionService;
            this.serverInformationService = serverInformationService;
            this.workspaceService = workspaceService;
            this.cacheService = cacheService;
            this.localizationService = localizationService;
            this.preferredLanguageService = preferredLanguageService;
            this.themeSwitchService = themeSwitchService;
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.viewService = viewService;
            Workspaces = new List<IWorkspaceControlViewModel>();
            Views = new List<ViewGroupItem>();
            ServerViewModels = new List<ServerViewModel>();
        }

        #region IConfigurationItem

        public override string HelpIdentifier
        {
            get { return "client_customize.html"; }
        }
        
        /// <summary>
        /// Typed as IList because PopulateViews clears it in place and falls back to Views[0].
        /// </summary>
        public IList<ViewGroupItem> Views
        {
            get { return Get<IList<ViewGroupItem>>(); }
            set { Set(value); }
        }

        public bool IsApplicationStartedOnStartup
        {
            // Reads the saved auto-start flag from application settings rather than from the
            // view-model's own store.
            get { return Settings.Default.IsAutoStart; }
            set
            {
                // The auto-start registration is changed first; if that fails, an information box
                // is shown and the setting is neither saved nor stored.
                if (!ClientSettings.SetAcsAutoStart(value))
                {
                    viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, 
                        Resources.CustomizeCommand_FailedToSetRegistry, 
                        Resources.Configuration_Customize_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    return;
                }
                Settings.Default.IsAutoStart = value;
                Settings.Default.Save();
                Set(value);
            }
        }

        public ViewGroupItem StartupView
        {
            get { return Get<ViewGroupItem>(); }
            set
            {
                // Null is ignored, so the stored startup layout id is never cleared here,
                // including when PopulateViews assigns null.
                if (value == null) return;
                Set(value);
                // Persists the id so PopulateViews can find the same layout the next time it runs.
                LiveViewUserSettings.StartupLayoutItemId = value.Id;
            }
        }

        public IEnumerable<IWorkspaceControlViewModel> Workspaces
        {
            get { return Get<IEnumerable<IWorkspaceControlViewModel>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Set only by PopulateViews, from whether the selected server has any view groups.
        /// </summary>
        public bool HasViews
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IWorkspaceControlViewModel CustomStartupWorkspace
        {
            get => Get<IWorkspaceControlViewModel>(); 
            set
            {
                // Null is ignored, so when UpdateWorkspaceList finds no workspace with the saved
                // name, the previous selection and the saved name both stay.
                if (value == null) return;
                Set(value);
                GeneralUserSettings.CustomStartupWorkspace = value?.Name;
                // Choosing the Configuration workspace disables the full-screen option, so
                // availability is rechecked on every change.
                SetFullScreenOptionAvailability();
            }
        }

        public override string Title { get { return Resources.Configuration_Title_General; } }
        public override string ToolTip { get { return Resources.Configuration_ClientGeneral_ToolTip; } }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.ClientGeneral; }
        }

        public IEnumerable<ServerViewModel> ServerViewModels
        {
            get { return Get<IEnumerable<ServerViewModel>>(); }
            set { Set(value); }
        }

        public ITabUserSettings TabUserSettings
        {
            get { return Get<ITabUserSettings>(); }
            set { Set(value); }
        }

        public IGeneralUserSettings GeneralUserSettings
        {
            get { return Get<IGeneralUserSettings>(); }
            set { Set(value); }
        }

        public ILiveViewUserSettings LiveViewUserSettings
        {
            get { return Get<ILiveViewUserSettings>(); }
            set { Set(value); }
        }

        public bool IsUsingNewClientStructure
        {
            get => Get<bool>();
            set
            {
                // The registry write comes first; on failure an information box is shown, and no
                // telemetry event, stored value or restart prompt follows.
                if (!registryAccessor.TrySet(RegistryKeys.IsNewClientStructure, value))
                {
                    viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                        Resources.CustomizeCommand_FailedToSetRegistry,
                        Resources.Configuration_Customize_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    return;
                }

                TrackSwitchClient(value);
                Set(value);
                // The restart prompt is queued on the UI thread at ContextIdle priority instead of
                // being shown inside the setter.
                dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    RestartClient(Resources.ClientCustomize_IsUsingNewClientStructure_Restart_Message);
                }, DispatcherPriority.ContextIdle);
            }
        }

        public ServerViewModel SelectedServerViewModel
        {
            get { return Get<ServerViewModel>(); }
            set
            {
                // Null is ignored. A new server is written to CustomStartupServer and its view
                // groups are loaded, which also picks the startup view.
                if (value == null) return;
                Set(value);
                Settings.Default.CustomStartupServer = value.ServerId;
                PopulateViews();
            }
        }

        public bool IsUsingCustomStartupServer
        {
            get { return Get<bool>(); }
            set
            {
                // Saved immediately, so UpdateValues assigning the stored value back also re-saves
                // it.
                Settings.Default.IsUsingCustomStartupServer = value;
                Settings.Default.Save();
                Set(value);
            }
        }

        public bool IsShowInFullScreenEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IEnumerable<LanguageItemViewModel> Languages
        {
            get { return Get<IEnumerable<LanguageItemViewModel>>(); }
            set
            {
                Set(value);
                // Count() enumerates the sequence: with one installed language CanChangeLanguage
                // becomes false, and with two or more it becomes true.
                CanChangeLanguage = value != null && value.Count() > 1;
            }
        }

        public bool CanChangeLanguage
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string SelectedLanguage
        {
            get { return Get<string>(); }
            set
            {
                // Counts as a change only when the old and new values are both non-null and
                // differ. For example, "en" to "de" updates the preferred language and offers a
                // restart, while null to "en" only stores the value. OnLoaded relies on this to
                // load the current value silently.
                bool changed = (value != this.SelectedLanguage) && (this.SelectedLanguage != null) && (value != null);

                this.Set(value);
                    
                if (changed)
                {
                    this.preferredLanguageService.UpdatePreferredLanguage(value);
                    this.RestartClient(Resources.CustomizeCommand_RestartClient);
                }
            }
        }

        public IEnumerable<IThemeBase> Themes
        {
            get { return themeSwitchService.GetThemes(); }
        }

        public string SelectedTheme
        {
            get { return Get<string>(); }
            set
            {
                // Same rule as SelectedLanguage: only a change from one non-null theme to a
                // different non-null theme applies it and offers a restart.
                bool changed = (value != this.SelectedTheme) && (this.SelectedTheme != null) && (value != null);

                this.Set(value);

                if (changed)
                {
                    this.themeSwitchService.SetTheme(value);
                    this.RestartClient(Resources.CustomizeCommand_ThemeRestartClient);
                }
            }
        }

        public bool IsUsingCustomStartupWorkspace
        {
            get { return Get<bool>(); }
            set
            {
                // Written to the user settings before full-screen availability is recomputed,
                // because that method reads this property back.
                GeneralUserSettings.IsUsingCustomStartupWorkspace = value;
                Set(value);
                SetFullScreenOptionAvailability();
            }
        }
        
        public bool IsTelemetryEnabled
        {
            // The getter reads the telemetry service's state directly; the setter switches
            // telemetry on or off.
            get => Telemetry.IsEnabled;
            set
            {
                Set(value);
                if(value)
                    Telemetry.Enable();
                else
                    Telemetry.Disable();
            }
        }

        /// <summary>
        /// Every user may open this page, whatever their permissions.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return true;
        }

        #endregion IConfigurationItem

        #region IFilterable

        /// <summary>
        /// Returns the terms the filter matches against: the title, tooltip and group, plus the
        /// localized heading of each section on the page.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            List<object> objects = new List<object>
            {
                Title,
                ToolTip,
                Group,
                Resources.ClientCustomizeViewModel_InitialView,
                Resources.ClientCustomizeViewModel_Language,
                Resources.ClientCustomizeViewModel_NavigationSystem,
                Resources.ClientCustomizeViewModel_Notifications,
                Resources.ClientCustomizeViewModel_Snapshot,
                Resources.ClientCustomizeViewModel_SoundOnAlarm,
                Resources.ClientCustomizeViewModel_Startup,
                Resources.ClientCustomizeViewModel_StartupServer,
                Resources.ClientCustomizeViewModel_StartupWorkspace,
                Resources.ClientCustomizeViewModel_Theme
            };
            return objects.ToArray();
        }

        #endregion IFilterable

        /// <summary>
        /// Subscribes four handlers that OnUnloaded removes, and fills languages only while the
        /// list is empty, so a reload keeps it. It then loads theme and client-structure state and
        /// refreshes the server, view and workspace values.
        /// </summary>
        public override void OnLoaded()
        {
            serverInformationService.ServerConnectionStateChanged += ServerInformationServiceOnServerConnectionStateChanged;
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            serverSelectionService.SelectedServerChanged += OnSelectedServerChanged;

            if(Languages == null || !Languages.Any())
            {
                Languages = GetLanguageSelectionList();
                // Clearing first makes the next assignment count as no change in the setter, so
                // loading the saved language neither updates the preference nor prompts a restart.
                SelectedLanguage = null;
                SelectedLanguage = localizationService.GetLanguageCodeSetting();
            }

            // Same reset as for the language, so loading the current theme neither applies it
            // again nor prompts a restart.
            SelectedTheme = null;
            SelectedTheme = themeSwitchService.GetTheme();
            if (registryAccessor.TryGet(RegistryKeys.IsNewClientStructure, out bool isNewClientStructure, true))
            {
                // Writes the backing value directly, skipping the setter's registry write,
                // telemetry and restart prompt; if the read fails, the previous value stays.
                Set(isNewClientStructure, nameof(IsUsingNewClientStructure));
            }
            UpdateValues();
        }

        public override void OnUnloaded()
        {
            serverInformationService.ServerConnectionStateChanged -= ServerInformationServiceOnServerConnectionStateChanged;
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
            serverSelectionService.SelectedServerChanged -= OnSelectedServerChanged;
        }

        /// <summary>
        /// Lists every workspace except camera management, then reselects the saved custom startup
        /// workspace by name.
        /// </summary>
        private void UpdateWorkspaceList()
        {
            // ToList takes a snapshot, and the filtered Workspaces stays a deferred query over
            // that snapshot.
            var allWorkspaces = workspaceService.Workspaces.ToList();
            Workspaces = allWorkspaces.Where(w => w.Identifier != WorkspaceIdentifier.CameraManagement).Select(w => w);
            CustomStartupWorkspace = Workspaces.FirstOrDefault(w => w.Name == GeneralUserSettings.CustomStartupWorkspace);
            // Called even when no workspace matched the saved name, because the setter then
            // returns early without recomputing.
            SetFullScreenOptionAvailability();
        }

        /// <summary>
        /// Loads the view groups of the selected server from its view cache and picks the startup
        /// view. With no server selected, the list is emptied in place and the method returns.
        /// </summary>
        private void PopulateViews()
        {
            if (SelectedServerViewModel == null)
            {
                Views.Clear();
                StartupView = null;
                return;
            }
            ServerId selectedServerId = SelectedServerViewModel.ServerId;
            IViewCache viewCache = cacheService.GetCache<IViewCache>(selectedServerId);
            Views = viewCache.RootViewFrame.GetAllViewGroupItems();
            HasViews = Views.Any();
            // Without views, the startup view keeps its previous value.
            if (!Views.Any()) return;
            // Prefers the layout whose id is saved in the live-view settings. If it is missing,
            // the first view is chosen, and because the StartupView setter persists the id, the
            // saved id is replaced. For example, the saved id of a deleted layout becomes
            // Views[0].Id.
            ViewGroupItem startupLayout = Views.FirstOrDefault(v => v.Id == LiveViewUserSettings.StartupLayoutItemId);
            if (startupLayout != null)
            {
                StartupView = startupLayout;
            }
            else
            {
                StartupView = Views[0];
            }
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Rebuilds the page from stored settings and the current server list. Order matters:
        /// servers must exist before one is selected, and selecting a server triggers PopulateViews
        /// before the workspaces are loaded.
        /// </summary>
        private void UpdateValues()
        {
            IsUsingCustomStartupServer = Settings.Default.IsUsingCustomStartupServer;
            // Also recomputes full-screen availability, possibly against the workspace from before
            // the list refresh; UpdateWorkspaceList recomputes it again afterwards.
            IsUsingCustomStartupWorkspace = GeneralUserSettings.IsUsingCustomStartupWorkspace;
            ServerViewModels = serverInformationService.GetAllServerInformation().Select(serverInfo => new ServerViewModel(serverInfo.ServerId, serverInfo.Name)).ToList();
            // Prefers the saved custom startup server; if it is no longer listed, falls back to
            // the server currently selected in the application. If neither matches, the setter
            // ignores null and the previous selection stays.
            SelectedServerViewModel = ServerViewModels.FirstOrDefault(serverViewModel => serverViewModel.ServerId == Settings.Default.CustomStartupServer);
            if (SelectedServerViewModel == null)
            {
                ServerId selectedServerId = serverSelectionService.SelectedServerId;
                SelectedServerViewModel = ServerViewModels.FirstOrDefault(serverViewModel => serverViewModel.ServerId == selectedServerId);
            }
            UpdateWorkspaceList();
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Builds one entry per installed language, ordered by display name. The query is deferred,
        /// so each enumeration asks the service again.
        /// </summary>
        private IEnumerable<LanguageItemViewModel> GetLanguageSelectionList()
        {
            var languageItems = from l in preferredLanguageService.GetInstalledLanguages()
                                select new LanguageItemViewModel(l.DisplayName, l.LanguageCode);
            var sortedItems = from l in languageItems
                              orderby l.DisplayName
                              select l;
            return sortedItems;
        }

        /// <summary>
        /// Enables full screen only when a custom startup workspace is in use and it is not the
        /// Configuration workspace. With the custom option on but no workspace selected, the
        /// enabled flag keeps its previous value.
        /// </summary>
        private void SetFullScreenOptionAvailability()
        {
            if (!IsUsingCustomStartupWorkspace)
            {
                IsShowInFullScreenEnabled = false;
            } 
            else if (CustomStartupWorkspace != null)
            {
                WorkspaceIdentifier id = CustomStartupWorkspace.Identifier;
                IsShowInFullScreenEnabled = id != WorkspaceIdentifier.Configuration;
            }

            // On disabling, the current choice is saved and forced off; on re-enabling, it is
            // restored once. Disabling again while a choice is held keeps the held choice.
            if (!IsShowInFullScreenEnabled)
            {
                // For example, with ShowAsFullScreen true and the custom workspace turned off,
                // true is held and the setting becomes false. Picking a non-Configuration
                // workspace later restores true and clears the hold.
                savedIsShowInFullScreen = savedIsShowInFullScreen ?? LiveViewUserSettings.ShowAsFullScreen;
                LiveViewUserSettings.ShowAsFullScreen = false;
            } 
            else if (savedIsShowInFullScreen != null)
            {
                LiveViewUserSettings.ShowAsFullScreen = savedIsShowInFullScreen.Value;
                savedIsShowInFullScreen = null;
            }
        }

        /// <summary>
        /// Asks the user whether to restart; any answer but Yes returns. Callers apply their change
        /// before asking, so the language, theme or registry change stays in effect even when the
        /// user declines.
        /// </summary>
        private void RestartClient(string message)
        {
            var result = viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                                                     message,
                                                     Resources.CustomizeCommand_RestartClient_Title,
                                                     MessageBoxButton.YesNo,
                                                     MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes)
                return;

            Log.Info("Restarting client");
            acsMainWindowViewModel.Restart();
        }

        #region Event Handling

        /// <summary>
        /// Only a transition to Connected rebuilds the page; other connection states are ignored.
        /// </summary>
        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
            {
                UpdateValues();
            }
        }

        /// <summary>
        /// Added or removed servers rebuild the server list and reselect the startup server.
        /// </summary>
        private void OnServersChanged(object sender, ServersChangedEventArgs serversChangedEventArgs)
        {
            UpdateValues();
        }

        /// <summary>
        /// Leaves the startup server selection unchanged.
        /// </summary>
        private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        #endregion Event Handling

        #region Telemetry

        /// <summary>
        /// Records a client-switch event, named after the structure chosen, and only when telemetry
        /// is enabled.
        /// </summary>
        private static void TrackSwitchClient(bool isNewClient)
        {
            if(!Telemetry.IsEnabled) return;
            Telemetry.Event(TelemetryCategory.Client, isNewClient ? "ClientSwitchNew" : "ClientSwitchOld");
        }

        #endregion
    }
}
