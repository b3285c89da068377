/*
 * Exposes the application menu's commands, a connection flag, a log-off caption and workspace
 * entries for binding. The constructor builds every command once through the commands provider,
 * sets the caption from the server count and starts with IsConnected true; the reconnection
 * handler changes the flag after that. Server add and remove events refresh the caption only while
 * the menu is loaded, because OnLoaded subscribes to them and OnUnloaded unsubscribes.
 * WorkspaceMenuItems is not stored: each read maps the current workspaces through the injected
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Client.Application.ApplicationWindow.Acm;
using Client.Application.ApplicationWindow.Private.Menus;
using Client.Application.Workspace;
using Client.Common.Reconnection;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    [UsedImplicitly]
    public class AcmApplicationMenuViewModel : MenuViewModelBase, IAcmApplicationMenuViewModel
    {
        private readonly IApplicationMenuCommandsProvider commandsProvider;
        private readonly IWorkspaceService workspaceService;
        private readonly IReconnectionService reconnectionService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Factory that wraps a workspace control view model in a menu item. It is applied again on
        /// every read of WorkspaceMenuItems.
        /// </summary>
        private readonly Func<IWorkspaceControlViewModel, IWorkspaceMenuItemViewModel> workspaceMenuItemProvider;
        
        public AcmApplicationMenuViewModel(
            IApplicationMenuCommandsProvider commandsProvider,
            ISelectedWorkspaceService selectedWorkspaceService,
            IWorkspaceService workspaceService,
            IReconnectionService reconnectionService,
            IServerInformationService serverInformationService,
            Func<IWorkspaceControlViewModel, IWorkspaceMenuItemViewModel> workspaceMenuItemProvider)
            : base(selectedWorkspaceService)
        {
            this.commandsProvider = commandsProvider;
            this.workspaceService = workspaceService;
            this.reconnectionService = reconnectionService;
            this.serverInformationService = serverInformationService;
            this.workspaceMenuItemProvider = workspaceMenuItemProvider;
            // Kept for the menu's life, so IsConnected follows connection changes while the menu
            // is unloaded.
            reconnectionService.ReconnectionStateChanged += HandleReconnectionStateChanged;
            // Commands are assigned before anything binds. Their setters raise no change
            // notification, so assigning a new command later would not reach the view.
            CreateMenuCommands();
            // Sets the caption before the first load. While unloaded, server changes are not
            // observed, so the caption can be stale until the next add or remove after loading.
            UpdateLogOffText();
            // Starts as connected. Only a later ReconnectionStateChanged event can set it to
            // false.
            IsConnected = true;
        }

        public bool IsConnected
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ICommand DeviceReportCommand { get; private set; }

        public ICommand NewConnectionCommand { get; private set; }

        public ICommand ShowServerStatusDialogCommand { get; private set; }

        public ICommand ServerListsCommand { get; private set; }

        public ICommand DisconnectAllCommand { get; private set; }

        public ICommand ExitCommand { get; private set; }

        public ICommand OnlineSupportCommand { get; private set; }

        public ICommand ClientConfigurationSheetCommand { get; private set; }

        public ICommand ServerConfigurationSheetCommand { get; private set; }

        public ICommand SystemReportCommand { get; private set; }

        public ICommand AboutCommand { get; private set; }

        public ICommand AddDevicesFromDiscoveryCommand { get; private set; }

        public ICommand AddDevicesFromIPRangeCommand { get; private set; }

        public ICommand AddDeviceCommand { get; private set; }

        public ICommand ReplaceDeviceCommand { get; private set; }

        public string LogOffText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Evaluated on each read. The factory goes to Convert over whatever workspace list the
        /// service holds at that moment.
        /// </summary>
        public IEnumerable<IWorkspaceMenuItemViewModel> WorkspaceMenuItems =>
            workspaceService.Workspaces.Convert(workspaceMenuItemProvider);

        public override void OnLoaded()
        {
            // Server events are hooked on load and unhooked on unload so the long-lived services
            // do not keep this menu alive; load and unload must stay paired or handlers run twice.
            serverInformationService.ServerAdded += HandleServersChanged;
            serverInformationService.ServerRemoved += HandleServersChanged;
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            serverInformationService.ServerAdded -= HandleServersChanged;
            serverInformationService.ServerRemoved -= HandleServersChanged;
            base.OnUnloaded();
        }

        /// <summary>
        /// Only Disconnecting and Failed count as disconnected. Every other state value sets
        /// IsConnected back to true.
        /// </summary>
        private void HandleReconnectionStateChanged(object sender, ReconnectionStateEventArgs e)
        {
            switch (e.ReconnectionState)
            {
                case ReconnectionState.Disconnecting:
                case ReconnectionState.Failed:
                    IsConnected = false;
                    break;
                default:
                    IsConnected = true;
                    break;
            }
        }

        /// <summary>
        /// Adding and removing a server trigger the same recount, because the caption depends only
        /// on whether more than one server exists.
        /// </summary>
        private void HandleServersChanged(object sender, EventArgs e)
        {
            UpdateLogOffText();
        }

        private void CreateMenuCommands()
        {
            NewConnectionCommand = commandsProvider.CreateNewConnectionCommand();
            DeviceReportCommand = commandsProvider.CreateDeviceReportCommand();
            ServerListsCommand = commandsProvider.CreateServerListsCommand();
            ShowServerStatusDialogCommand = commandsProvider.CreateShowServerStatusDialogCommand();
            DisconnectAllCommand = commandsProvider.CreateDisconnectAllCommand();
            ExitCommand = commandsProvider.CreateExitCommand();
            AddDevicesFromDiscoveryCommand = commandsProvider.CreateDeviceSearchCommand();
            AddDevicesFromIPRangeCommand = commandsProvider.CreateAddDevicesFromIPRangeCommand();
            AddDeviceCommand = commandsProvider.CreateAddDeviceCommand();
            ReplaceDeviceCommand = commandsProvider.CreateReplaceDeviceCommand();
            OnlineSupportCommand = commandsProvider.CreateOnlineSupportCommand();
            ClientConfigurationSheetCommand = commandsProvider.CreateClientConfigurationSheetCommand();
            ServerConfigurationSheetCommand = commandsProvider.CreateServerConfigurationSheetCommand();
            SystemReportCommand = commandsProvider.CreateSystemReportCommand();
            AboutCommand = commandsProvider.CreateAboutCommand();
        }

        /// <summary>
        /// Example: when the service reports more than one server, say two, the caption uses the
        /// log-off-all resource; with one server it uses the single log-off resource.
        /// </summary>
        private void UpdateLogOffText() => 
            LogOffText = 
                serverInformationService.HasMoreThanOneServer ? 
                    Resources.ApplicationMenuViewModel_LogOffAll : 
                    Resources.ApplicationMenuViewModel_LogOff;
    }
}
