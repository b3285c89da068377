/*
 * Builds the application menu as a tree of MenuItemViewModel entries and keeps item visibility in
 * step with the user's permissions. The constructor fills Items once, and each time IsOpen becomes
 * true the whole list is cleared and rebuilt, so server-dependent submenus reflect the current
 * server set. Every command item goes through CreateMenuItem. There an optional permission
 * predicate is combined with the command's own CanExecute, and the item is hidden rather than
 * greyed when disabled. The predicates read the permission cache each time they are queried. A
 * permission change therefore only needs to raise notifications and ask WPF to requery commands,
 * with no rebuild.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.ApplicationWindow.Acs;
using Client.Common.Cache.Permission;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Properties;

namespace Client.Tabs.Main.Private;

[AcsOnly]
internal class AcsMainMenuViewModel : ViewModelBase, IMainMenuViewModel
{
    /// <summary>
    /// Read lazily inside the canExecute predicates, so items reflect current permissions without
    /// being recreated.
    /// </summary>
    private readonly IUserPermissionsCacheService permissionsCacheService;
    private readonly IApplicationMenuCommandsProvider commandsProvider;
    private readonly IServerInformationService serverInformationService;

    public AcsMainMenuViewModel(
        IUserPermissionsCacheService permissionsCacheService,
        IApplicationMenuCommandsProvider commandsProvider,
        IServerInformationService serverInformationService)
    {
        this.permissionsCacheService = permissionsCacheService;
        this.serverInformationService = serverInformationService;
        this.commandsProvider = commandsProvider;
        // Items is filled once here so the menu has content before it is first opened.
        Items = new ConcurrentObservableCollection<MenuItemViewModel>();
        CreateMenuItems();
    }

    public bool IsOpen
    {
        get => Get<bool>();
        set
        {
            // Clear comes before CreateMenuItems so reopening never duplicates entries; the
            // rebuild finishes before Set publishes IsOpen.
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
        get => Get<IConcurrentObservableCollection<MenuItemViewModel>>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // Subscribed only while loaded; OnUnloaded removes the same handler.
        permissionsCacheService.TotalPermissionsChanged += OnPermissionsChanged;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        permissionsCacheService.TotalPermissionsChanged -= OnPermissionsChanged;
    }

    private void OnPermissionsChanged(object? sender, EventArgs e)
    {
        NotifyAllPropertiesChanged();
        // InvalidateRequerySuggested makes WPF query CanExecute again, which reruns the permission
        // predicates and, through IsHiddenOnDisabled, shows or hides items.
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Top-level order: What's New, Servers, Actions, Help, Other when it has items, a
    /// parameterless entry, then log off and exit.
    /// </summary>
    private void CreateMenuItems()
    {
        CreateWhatsNewMenuItem();
        CreateServerMenuItems();
        CreateActionMenuItems();
        CreateHelpMenuItems();
        CreateOtherMenuItems();
        // Parameterless entry placed between the submenus and the log-off/exit items;
        // CreateAboutMenuItem places the same kind before About.
        Items.Add(new MenuItemViewModel());
        CreateGeneralMenuItems();
    }

    private void CreateWhatsNewMenuItem()
    {
        var menuItem = CreateMenuItem(
            Resources.ApplicationMenuViewModel_WhatsNew,
            "whats_new_menuitem",
            UserInteractionTelemetryResources.OpenWhatsNewPage,
            commandsProvider.CreateOpenWhatsNewPageCommand());
        Items.Add(menuItem);
    }

    /// <summary>
    /// Static because it uses the WPF ApplicationCommands.Help routed command and no instance
    /// state; it has no permission predicate.
    /// </summary>
    private static void CreateAcsHelpMenuItem(MenuItemViewModel help)
    {
        var acsHelpItem = CreateMenuItem(
            Resources.MainMenuViewModel_ACSHelp_Pro,
            "help#help_menuitem",
            UserInteractionTelemetryResources.HelpPribeVoHelp,
            ApplicationCommands.Help);
        help.Items.Add(acsHelpItem);
    }

    private void CreateOnlineSupportMenuItem(MenuItemViewModel help)
    {
        var onlineSupportItem = CreateMenuItem(
            Resources.MainMenuViewModel_OnlineSupport,
            "help#online_support_menuitem",
            UserInteractionTelemetryResources.HelpOnlineSupport,
            commandsProvider.CreateOnlineSupportCommand());
        help.Items.Add(onlineSupportItem);
    }

    private void CreateStatusOfTelvonexServicesItem(MenuItemViewModel help)
    {
        var statusOfTelvonexServicesItem = CreateMenuItem(
            Resources.MainMenuViewModel_StatusOfTelvonexServices,
            "help#status_of_telvonex_services_menuitem",
            UserInteractionTelemetryResources.TelvonexServicesStatus,
            commandsProvider.CreateStatusOfTelvonexServicesCommand());
        help.Items.Add(statusOfTelvonexServicesItem);
    }

    private void CreateClientConfigurationSheetMenuItem(MenuItemViewModel help)
    {
        // Shown only when TotalPermissions.CanManageSystem holds and the provided command can
        // execute.
        var clientConfigurationSheetItem = CreateMenuItem(
            Resources.MainMenuViewModel_ClientConfigurationSheet,
            "help#client_configuration_sheet_menuitem",
            UserInteractionTelemetryResources.HelpClientConfigurationSheet,
            commandsProvider.CreateClientConfigurationSheetCommand(),
            _ => permissionsCacheService.TotalPermissions.CanManageSystem);
        help.Items.Add(clientConfigurationSheetItem);
    }

    private void CreateServerReportMenuItem(MenuItemViewModel help)
    {
        var serverReportItem = CreateMenuItem(
            Resources.MainMenuViewModel_SystemReport,
            "help#server_report_menuitem",
            UserInteractionTelemetryResources.HelpSystemReport,
            commandsProvider.CreateSystemReportCommand(),
            _ => permissionsCacheService.TotalPermissions.CanManageSystem);
        help.Items.Add(serverReportItem);
    }

    private void CreateServerConfigurationSheetMenuItem(MenuItemViewModel help)
    {
        // With several servers the entry becomes a submenu with one item per server; otherwise it
        // is a single item for one server.
        if (serverInformationService.HasMoreThanOneServer)
        {
            var serverConfigurationSheetItem = new MenuItemViewModel(Resources.MainMenuViewModel_ServerConfigurationSheet, automationId: "help#server_configuration_sheet");
            foreach (ServerInformation information in serverInformationService.GetAllServerInformation())
            {
                // The automation id gets the server id appended; a server with id 3 gives
                // "help#server_configuration_sheet#menuitem3". Each item is still gated by
                // CanManageSystem.
                var menuItem = CreateMenuItem(
                    information.Name,
                    $"help#server_configuration_sheet#menuitem{information.ServerId}",
                    UserInteractionTelemetryResources.HelpServerConfigurationSheet,
                    commandsProvider.CreateServerConfigurationSheetCommand(information.ServerId),
                    _ => permissionsCacheService.TotalPermissions.CanManageSystem);
                serverConfigurationSheetItem.Items.Add(menuItem);
            }

            help.Items.Add(serverConfigurationSheetItem);
        }
        else
        {
            // Takes the first id from GetAllServerIds; with no ids FirstOrDefault yields the
            // type's default, which is passed on to the command provider.
            var serverId = serverInformationService.GetAllServerIds().FirstOrDefault();
            var menuItem = CreateMenuItem(
                Resources.MainMenuViewModel_ServerConfigurationSheet,
                "help#server_configuration_sheet#menuitem",
                UserInteractionTelemetryResources.HelpServerConfigurationSheet,
                commandsProvider.CreateServerConfigurationSheetCommand(serverId),
                _ => permissionsCacheService.TotalPermissions.CanManageSystem);
            help.Items.Add(menuItem);
        }
    }

    private void CreateInstallationReportMenuItem(MenuItemViewModel help)
    {
        if (serverInformationService.HasMoreThanOneServer)
        {
            var serverInstallationReportItem = new MenuItemViewModel(Resources.MainMenuViewModel_InstallationVerifier, automationId: "help#installation_report_menuitem");
            foreach (ServerInformation information in serverInformationService.GetAllServerInformation())
            {
                // Unlike the configuration sheet, the telemetry name here also gets " > " and the
                // server id appended per server.
                var menuItem = CreateMenuItem(
                    information.Name,
                    $"help#installation_report_menuitem#menuitem{information.ServerId}",
                    $"{UserInteractionTelemetryResources.HelpInstallationVerifier} > {information.ServerId}",
                    commandsProvider.CreateInstallationVerifierCommand(information.ServerId),
                    _ => permissionsCacheService.TotalPermissions.CanManageSystem);
                serverInstallationReportItem.Items.Add(menuItem);
            }

            help.Items.Add(serverInstallationReportItem);
        }
        else
        {
            // Single-server path for the installation verifier, again taking the first server id.
            var serverId = serverInformationService.GetAllServerIds().FirstOrDefault();
            var menuItem = CreateMenuItem(
                Resources.MainMenuViewModel_InstallationVerifier,
                "installation_report_menuitem",
                UserInteractionTelemetryResources.HelpInstallationVerifier,
                commandsProvider.CreateInstallationVerifierCommand(serverId),
                _ => permissionsCacheService.TotalPermissions.CanManageSystem);
            help.Items.Add(menuItem);
        }
    }

    private void CreateAssetListMenuItem(MenuItemViewModel other)
    {
        // Asset list and connection file settings both require CanManageSystem.
        var assetListItem = CreateMenuItem(
            Resources.MainMenuViewModel_AssetList,
            "asset_list_menuitem",
            UserInteractionTelemetryResources.UserAssetList,
            commandsProvider.CreateAssetListCommand(),
            _ => permissionsCacheService.TotalPermissions.CanManageSystem);
        other.Items.Add(assetListItem);
    }

    private void CreateConnectionFileSettingsMenuItem(MenuItemViewModel other)
    {
        var connectionFileSettingsItem = CreateMenuItem(
            Resources.MainMenuViewModel_ConnectionFileSettings,
            "other#connection_file_settings_menuitem",
            UserInteractionTelemetryResources.OtherConnectionFileSettings,
            commandsProvider.CreateConnectionFileSettingsCommand(),
            _ => permissionsCacheService.TotalPermissions.CanManageSystem);
        other.Items.Add(connectionFileSettingsItem);
    }

    private void CreateAboutMenuItem(MenuItemViewModel help)
    {
        // Adds a parameterless entry to Help just before About.
        help.Items.Add(new MenuItemViewModel());

        var aboutItem = CreateMenuItem(
            Resources.About,
            "help#about_menuitem",
            UserInteractionTelemetryResources.HelpAbout,
            commandsProvider.CreateAboutCommand());
        help.Items.Add(aboutItem);
    }

    private void CreateHelpMenuItems()
    {
        // Help order: help, online support, service status, client configuration sheet, server
        // configuration sheet, system report, installation verifier, about.
        var help = new MenuItemViewModel(Resources.MainMenuViewModel_Help, automationId: "help_menuitem");
        CreateAcsHelpMenuItem(help);
        CreateOnlineSupportMenuItem(help);
        CreateStatusOfTelvonexServicesItem(help);
        CreateClientConfigurationSheetMenuItem(help);
        CreateServerConfigurationSheetMenuItem(help);
        CreateServerReportMenuItem(help);
        CreateInstallationReportMenuItem(help);
        CreateAboutMenuItem(help);
        Items.Add(help);
    }

    private void CreateOtherMenuItems()
    {
        var other = new MenuItemViewModel(Resources.MainMenuViewModel_Other, automationId: "other_menuitem");
        CreateAssetListMenuItem(other);
        CreateConnectionFileSettingsMenuItem(other);
        // Other is added to the top level only when it holds at least one item.
        if (other.Items.Any())
        {
            Items.Add(other);
        }
    }

    private void CreateGeneralMenuItems()
    {
        // Log off and exit are created without permission predicates and added last, after the
        // parameterless entry.
        var disconnectMenuItem = CreateMenuItem(
            Resources.ApplicationMenuViewModel_LogOff,
            "log_off_menuitem",
            UserInteractionTelemetryResources.LogOff,
            commandsProvider.CreateDisconnectAllCommand());

        var exitMenuItem = CreateMenuItem(
            Resources.MainMenuViewModel_Exit,
            "exit_menuitem",
            UserInteractionTelemetryResources.Exit,
            commandsProvider.CreateExitCommand());

        Items.Add(disconnectMenuItem);
        Items.Add(exitMenuItem);
    }

    private void CreateServerMenuItems()
    {
        // Server items have no permission predicate, so only their commands' CanExecute decides
        // whether they show.
        var servers = new MenuItemViewModel(Resources.MainMenuViewModel_Servers, automationId: "servers_menuitem");
        servers.Items.Add(
            CreateMenuItem(
                Resources.MainMenuViewModel_NewConnection,
                "servers#new_connection_menuitem",
                UserInteractionTelemetryResources.ServersNewConnection,
                commandsProvider.CreateNewConnectionCommand()));
        servers.Items.Add(
            CreateMenuItem(
                Resources.MainMenuViewModel_ConnectionsStatus,
                "servers#connection_status_menuitem",
                UserInteractionTelemetryResources.ServersConnectionStatus,
                commandsProvider.CreateShowServerStatusDialogCommand()));
        servers.Items.Add(
            CreateMenuItem(
                Resources.MainMenuViewModel_ServerLists,
                "servers#server_lists_menuitem",
                UserInteractionTelemetryResources.ServersServerLists,
                commandsProvider.CreateServerListsCommand()));
        Items.Add(servers);
    }

    private void CreateActionMenuItems()
    {
        var action = new MenuItemViewModel(Resources.MainMenuViewModel_Actions, automationId: "action_menuitem");

        // Both action items require CanAccessLiveVideo in addition to their commands' CanExecute.
        action.Items.Add(CreateMenuItem(
            Resources.MainMenuViewModel_RecordManually,
            "actions#record_manually_menuitem",
            UserInteractionTelemetryResources.ActionsRecordManually,
            commandsProvider.CreateManualRecordingCommand(),
            _ => permissionsCacheService.TotalPermissions.CanAccessLiveVideo));
        action.Items.Add(CreateMenuItem(
            Resources.MainMenuViewModel_IOMonitoring,
            "actions#io_monitoring_menuitem",
            UserInteractionTelemetryResources.ActionsIoMonitoring,
            commandsProvider.CreateIoMonitorCommand(),
            _ => permissionsCacheService.TotalPermissions.CanAccessLiveVideo));
        Items.Add(action);
    }

    /// <summary>
    /// A null predicate counts as true. When the predicate returns false, &amp;&amp; skips
    /// command.CanExecute. Example: with CanManageSystem false, a system-report item reports false
    /// and is hidden without asking the command.
    /// </summary>
    private static MenuItemViewModel CreateMenuItem(string header, string autoId, string telemetryName, System.Windows.Input.ICommand command, Predicate<object>? canExecute = default)
        => new(header,
            telemetryName: telemetryName,
            execute: command.Execute,
            canExecute: o => (canExecute?.Invoke(o) ?? true) && command.CanExecute(o),
            automationId: autoId)
        {
            // Disabled items are hidden, so the permission predicates decide what the user sees in
            // the menu.
            IsHiddenOnDisabled = true,
        };
}
