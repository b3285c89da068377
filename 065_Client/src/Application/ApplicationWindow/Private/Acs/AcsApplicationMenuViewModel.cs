/*
 * Builds the application menu for the ACS client: it holds the menu commands, the workspace
 * entries and the visibility and enabled flags that the menu binds to. The commands come from a
 * provider and are created once in the constructor. Permission changes and reconnection changes
 * both raise change notification for every property, so the computed permission flags are read
 * again. Server added and removed events are handled only between OnLoaded and OnUnloaded. They
 * keep the log-off caption matched to the number of servers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Client.Application.Workspace.Permission;
using Client.Common.Reconnection;
using Client.Application.ApplicationWindow.Acs;
using Client.Application.ApplicationWindow.Private.Menus;
using Client.Application.Workspace;
using Telvonex.ClientCommunication.Servers;
using Client.Properties;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    /// <summary>
    /// Menu view model that reads the selected workspace through the base class and reads
    /// permissions, connection state and server count through the injected services.
    /// </summary>
    public class AcsApplicationMenuViewModel : MenuViewModelBase, IAcsApplicationMenuViewModel
    {
        private readonly IApplicationMenuCommandsProvider commandsProvider;
        private readonly IWorkspacePermissionService workspacePermissionService;
        private readonly IWorkspaceService workspaceService;
        private readonly IReconnectionService reconnectionService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Factory that wraps one workspace control view model in a menu item view model;
        /// WorkspaceMenuItems applies it to the workspace list.
        /// </summary>
        private readonly Func<IWorkspaceControlViewModel, IWorkspaceMenuItemViewModel> workspaceMenuItemProvider;

        public AcsApplicationMenuViewModel(
            IApplicationMenuCommandsProvider commandsProvider,
            ISelectedWorkspaceService selectedWorkspaceService,
            IWorkspacePermissionService workspacePermissionService,
            IWorkspaceService workspaceService,
            IReconnectionService reconnectionService,
            IServerInformationService serverInformationService,
            Func<IWorkspaceControlViewModel, IWorkspaceMenuItemViewModel> workspaceMenuItemProvider) : base(selectedWorkspaceService)
        {
            this.commandsProvider = commandsProvider;
            this.workspacePermissionService = workspacePermissionService;
            this.workspaceService = workspaceService;
            this.reconnectionService = reconnectionService;
            this.serverInformationService = serverInformationService;
            this.workspaceMenuItemProvider = workspaceMenuItemProvider;

            // The permission flags below are computed on each read and have no stored value, so a
            // permission change must notify every property for bindings to fetch the new values.
            workspacePermissionService.PermissionsChanged += (o, e) => NotifyAllPropertiesChanged();
            // Kept for the menu's life, so IsConnected follows connection changes while the menu
            // is unloaded.
            reconnectionService.ReconnectionStateChanged += HandleReconnectionStateChanged;
            // The command properties are plain auto-properties with no change notification, so
            // they must be filled here, before any view binds to them.
            CreateMenuCommands();
            UpdateLogOffText();
            // The menu starts out treating the client as connected; only a later reconnection
            // event can set this to false.
            IsConnected = true;
        }

        /// <summary>
        /// Set from reconnection events only; CanManageSystem depends on it, so losing the
        /// connection also turns off system management on the current server.
        /// </summary>
        public bool IsConnected { get => Get<bool>(); private set => Set(value); }

        public bool IsOpen { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Static and read straight from the runtime, so it is fixed for the life of the process.
        /// </summary>
        public static bool Is64BitOS => Environment.Is64BitOperatingSystem;

        public System.Windows.Input.ICommand NewConnectionCommand { get; private set; }
        public System.Windows.Input.ICommand ShowServerStatusDialogCommand { get; private set; }
        public System.Windows.Input.ICommand ServerListsCommand { get; private set; }
        public System.Windows.Input.ICommand DisconnectAllCommand { get; private set; }
        public System.Windows.Input.ICommand ExitCommand { get; private set; }
        public System.Windows.Input.ICommand ManualRecordingCommand { get; private set; }
        public System.Windows.Input.ICommand IoMonitorCommand { get; private set; }
        public System.Windows.Input.ICommand HotkeysCommand { get; private set; }
        public System.Windows.Input.ICommand OnlineSupportCommand { get; private set; }
        public System.Windows.Input.ICommand ClientConfigurationSheetCommand { get; private set; }
        public System.Windows.Input.ICommand ServerConfigurationSheetCommand { get; private set; }
        public System.Windows.Input.ICommand SystemReportCommand { get; private set; }
        public System.Windows.Input.ICommand InstallationVerifierCommand { get; private set; }
        public System.Windows.Input.ICommand AssignedHotkeysCommand { get; private set; }
        public System.Windows.Input.ICommand AboutCommand { get; private set; }

        public string LogOffText { get => Get<string>(); private set => Set(value); }

        /// <summary>
        /// The getter calls Convert on every read, using the current workspace list and the
        /// factory, so the result follows the workspace service and is not cached here.
        /// </summary>
        public IEnumerable<IWorkspaceMenuItemViewModel> WorkspaceMenuItems => workspaceService.Workspaces.Convert(workspaceMenuItemProvider);

        /// <summary>
        /// Collapsed unless the user may manage the system on at least one connected server; this
        /// differs from CanManageSystem, which checks only the current server.
        /// </summary>
        public Visibility CanAnyoneManageSystemVisibility => CanAnyoneManageSystem ? Visibility.Visible : Visibility.Collapsed;

        public bool CanAnyoneManageSystem => workspacePermissionService.CanManageSystemOnAnyServer;

        /// <summary>
        /// Returns a Visibility even though the name reads like a flag; it is Visible when live
        /// video is allowed on any server, and Collapsed otherwise.
        /// </summary>
        public Visibility CanAnyoneAccessLiveVideo => workspacePermissionService.CanAccessLiveVideoOnAnyServer ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Both conditions must hold: with the permission granted but the state Reconnecting, this
        /// is false.
        /// </summary>
        public bool CanManageSystem => workspacePermissionService.CanManageSystemOnCurrentServer && IsConnected;

        /// <summary>
        /// Unlike CanManageSystem, this does not check IsConnected, so it can stay true while a
        /// reconnection is in progress.
        /// </summary>
        public bool CanAccessLiveVideo => workspacePermissionService.CanAccessLiveVideoOnCurrentServer;

        /// <summary>
        /// Server events are subscribed only while loaded and removed in OnUnloaded. The log-off
        /// text is refreshed because servers may have changed while unloaded.
        /// </summary>
        public override void OnLoaded()
        {
            serverInformationService.ServerAdded += HandleServersChanged;
            serverInformationService.ServerRemoved += HandleServersChanged;

            UpdateLogOffText();

            base.OnLoaded();
        }

        /// <summary>
        /// Removing the server handlers here means LogOffText can go stale while the menu is
        /// unloaded, and OnLoaded refreshes it for that reason.
        /// </summary>
        public override void OnUnloaded()
        {
            serverInformationService.ServerAdded -= HandleServersChanged;
            serverInformationService.ServerRemoved -= HandleServersChanged;

            base.OnUnloaded();
        }

        /// <summary>
        /// Maps the reconnection state to a flag: NotConnected and Reconnecting give false, and
        /// every other state gives true.
        /// </summary>
        private void HandleReconnectionStateChanged(object sender, ReconnectionStateEventArgs e)
        {
            switch (e.ReconnectionState)
            {
                case ReconnectionState.NotConnected:
                case ReconnectionState.Reconnecting:
                    IsConnected = false;
                    break;
                default:
                    IsConnected = true;
                    break;
            }
            // IsConnected raises its own change through Set, but CanManageSystem is computed from
            // it, so every property is notified to refresh that binding too.
            NotifyAllPropertiesChanged();
        }

        private void HandleServersChanged(object sender, EventArgs e)
        {
            UpdateLogOffText();
        }

        private void CreateMenuCommands()
        {
            NewConnectionCommand = commandsProvider.CreateNewConnectionCommand();
            ServerListsCommand = commandsProvider.CreateServerListsCommand();
            ShowServerStatusDialogCommand = commandsProvider.CreateShowServerStatusDialogCommand();
            DisconnectAllCommand = commandsProvider.CreateDisconnectAllCommand();
            ExitCommand = commandsProvider.CreateExitCommand();
            ManualRecordingCommand = commandsProvider.CreateManualRecordingCommand();
            IoMonitorCommand = commandsProvider.CreateIoMonitorCommand();
            HotkeysCommand = commandsProvider.CreateHotkeysCommand();
            OnlineSupportCommand = commandsProvider.CreateOnlineSupportCommand();
            ClientConfigurationSheetCommand = commandsProvider.CreateClientConfigurationSheetCommand();
            ServerConfigurationSheetCommand = commandsProvider.CreateServerConfigurationSheetCommand();
            SystemReportCommand = commandsProvider.CreateSystemReportCommand();
            InstallationVerifierCommand = commandsProvider.CreateInstallationVerifierCommand();
            AssignedHotkeysCommand = commandsProvider.CreateAssignedHotkeysCommand();
            AboutCommand = commandsProvider.CreateAboutCommand();
        }

        /// <summary>
        /// Chooses the caption from the server count: with two or more servers HasMoreThanOneServer
        /// is true and the "log off all" resource is used, and with one server the plain "log off"
        /// text is used.
        /// </summary>
        private void UpdateLogOffText()
        {
            LogOffText = serverInformationService.HasMoreThanOneServer ? Resources.ApplicationMenuViewModel_LogOffAll : Resources.ApplicationMenuViewModel_LogOff;
        }
    }
}
