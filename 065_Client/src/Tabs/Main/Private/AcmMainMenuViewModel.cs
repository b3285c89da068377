/*
 * Builds the main menu as a flat list: a Servers submenu, a Help submenu, a header-less item, then
 * Log off and Exit. Each entry wraps a command from the commands provider. The list is built in
 * the constructor and rebuilt each time the menu opens, so the server configuration sheet entries
 * follow the current server count. Between OnLoaded and OnUnloaded, a permission change raises
 * change notification for all properties and asks WPF to requery commands. That re-runs the
 * permission predicates attached to several Help entries.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.ApplicationWindow.Acm;
using Client.Application.Workspace.Permission;
using Client.Common.UI;
using Client.Properties;
using CA.Core.FeatureToggling;
using Telvonex.UI.Mvvm;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;

namespace Client.Tabs.Main.Private
{
    [AcmOnly]
    internal class AcmMainMenuViewModel : ViewModelBase, IMainMenuViewModel
    {
        /// <summary>
        /// Supplies CanManageSystemOnAnyServer for the Help predicates and the PermissionsChanged
        /// event.
        /// </summary>
        private readonly IWorkspacePermissionService workspacePermissionService;
        private readonly IApplicationMenuCommandsProvider commandsProvider;
        private readonly IServerInformationService serverInformationService;

        public AcmMainMenuViewModel(IWorkspacePermissionService workspacePermissionService, IApplicationMenuCommandsProvider commandsProvider,
            IServerInformationService serverInformationService)
        {
            this.workspacePermissionService = workspacePermissionService;
            this.commandsProvider = commandsProvider;
            this.serverInformationService = serverInformationService;
            // Must be created before CreateMenuItems, which adds straight into it.
            Items = new ConcurrentObservableCollection<MenuItemViewModel>();
            CreateMenuItems();
        }

        public bool IsOpen
        {
            get { return Get<bool>(); }

            set
            {
                // Rebuilds only when opening, and before Set, so the fresh items are in place when
                // the open state is published. Closing leaves the list unchanged.
                if (value)
                {
                    Items.Clear();
                    CreateMenuItems();
                }

                Set(value);
            }
        }

        public IConcurrentObservableCollection<MenuItemViewModel> Items
        {
            get { return Get<IConcurrentObservableCollection<MenuItemViewModel>>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscribed here and removed in OnUnloaded, so repeated load/unload cycles do not
            // stack handlers.
            workspacePermissionService.PermissionsChanged += OnPermissionsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            workspacePermissionService.PermissionsChanged -= OnPermissionsChanged;
        }

        private void OnPermissionsChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
            // Makes WPF ask bound commands for CanExecute again. This re-evaluates the canExecute
            // predicates built in CreateMenuItem, so entries enable or disable as permissions
            // change.
            CommandManager.InvalidateRequerySuggested();
        }

        private void CreateMenuItems()
        {
            CreateServerMenuItems();
            CreateHelpMenuItems();
            // Order matters: Servers, then Help, then this header-less item, then Log off and
            // Exit.
            Items.Add(new MenuItemViewModel());
            CreateGeneralMenuItems();
        }

        private void CreateHelpMenuItems()
        {
            var menu = new MenuItemViewModel(Resources.MainMenuViewModel_Help)
            {
                AutomationId = "help_menuitem"
            };

            menu.Items.Add(CreateMenuItem(
                header: Resources.MainMenuViewModel_ADMHelp,
                autoId: "help#help_menuitem",
                command: ApplicationCommands.Help));

            menu.Items.Add(CreateMenuItem(
                Resources.MainMenuViewModel_OnlineSupport,
                "help#online_support_menuitem",
                command: commandsProvider.CreateOnlineSupportCommand()));

            // This entry and the server sheet and system report entries are enabled only while the
            // user can manage the system on some server.
            menu.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_ClientConfigurationSheet,
                "help#client_configuration_sheet_menuitem",
                command: commandsProvider.CreateClientConfigurationSheetCommand(),
                canExecute: o => workspacePermissionService.CanManageSystemOnAnyServer));
            
            // HasMoreThanOneServer is false for zero or one server. In that case a single entry
            // calls the overload without a server id. With several servers, a submenu gets one
            // entry per server instead.
            if (serverInformationService.HasMoreThanOneServer)
            {
                //Add new menu if we have more than one server to connect to
                var configurationSheetMenu = new MenuItemViewModel(Resources.MainMenuViewModel_ServerConfigurationSheet)
                {
                    AutomationId = "help#server_configuration_sheet"
                };

                foreach (var server in serverInformationService.GetAllServerInformation())
                {
                    // The automation id gets the ServerId appended, so each per-server entry has a
                    // distinct id.
                    configurationSheetMenu.Items.Add(CreateMenuItem(server.Name,
                        "help#server_configuration_sheet#menuitem" + server.ServerId,
                        command: commandsProvider.CreateServerConfigurationSheetCommand(server.ServerId),
                        canExecute: o => workspacePermissionService.CanManageSystemOnAnyServer));
                }

                menu.Items.Add(configurationSheetMenu);
            }
            else
            {
                //Add short menu if we only have a single server to connect to
                menu.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_ServerConfigurationSheet,
                    "help#server_configuration_sheet#menuitem",
                    command: commandsProvider.CreateServerConfigurationSheetCommand(),
                    canExecute: o => workspacePermissionService.CanManageSystemOnAnyServer));
            }

            menu.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_SystemReport,
                "help#server_report_menuitem",
                command: commandsProvider.CreateSystemReportCommand(),
                canExecute: o => workspacePermissionService.CanManageSystemOnAnyServer));

            // A header-less item placed between the report entries and About.
            menu.Items.Add(new MenuItemViewModel());
            menu.Items.Add(CreateMenuItem(Resources.About,
                "help#about_menuitem", commandsProvider.CreateAboutCommand()));

            Items.Add(menu);
        }

        private void CreateGeneralMenuItems()
        {
            // Log off is wired to the command that disconnects all servers.
            Items.Add(CreateMenuItem(Resources.ApplicationMenuViewModel_LogOff,
                                         "log_off_menuitem", command: commandsProvider.CreateDisconnectAllCommand()));

            Items.Add(CreateMenuItem(Resources.MainMenuViewModel_Exit,
                "exit_menuitem", command: commandsProvider.CreateExitCommand()));
        }

        private void CreateServerMenuItems()
        {
            var serverMenuItem = new MenuItemViewModel(Resources.MainMenuViewModel_Servers)
            {
                AutomationId = "servers_menuitem"
            };

            serverMenuItem.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_NewConnection,
                "servers#new_connection_menuitem", command: commandsProvider.CreateNewConnectionCommand()));

            serverMenuItem.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_ConnectionsStatus,
                "servers#connection_status_menuitem", command: commandsProvider.CreateShowServerStatusDialogCommand()));

            serverMenuItem.Items.Add(CreateMenuItem(Resources.MainMenuViewModel_ServerLists,
                "servers#server_lists_menuitem", command: commandsProvider.CreateServerListsCommand()));

            Items.Add(serverMenuItem);
        }

 
        /// <summary>
        /// Wraps a command in a menu item whose execute forwards to the command. CanExecute is the
        /// optional predicate (a null predicate counts as true) ANDed with command.CanExecute. The
        /// predicate is checked first, so when it returns false the item is disabled and
        /// command.CanExecute is not called. With no predicate, the command alone decides.
        /// </summary>
        private static MenuItemViewModel CreateMenuItem(string header, string autoId, ICommand command, Predicate<object> canExecute = null)
        {
            return new MenuItemViewModel(header,
                execute: o => command.Execute(o),
                canExecute: o => (canExecute?.Invoke(o) ?? true) && command.CanExecute(o))
            {
                AutomationId = autoId
            };
        }
    }
}
