/*
 * Factory contract for the Acm variant's application menu commands. Each method builds and returns
 * a WPF ICommand for one menu entry, covering device reports, connections, server status, user
 * permissions, device search and replacement, support sheets, restore points and firmware
 * upgrades. Callers bind the returned commands to menu items. The contract does not say whether a
 * call returns a new instance or a shared one, so callers should not rely on command identity.
 */
namespace Client.Application.ApplicationWindow.Private.Acm
{
    using System.Windows.Input;

    public interface IApplicationMenuCommandsProvider
    {
        /// <summary>
        /// Every factory method takes no arguments, so any state a command needs must come from the
        /// implementing class.
        /// </summary>
        ICommand CreateDeviceReportCommand();
        ICommand CreateNewConnectionCommand();
        ICommand CreateServerListsCommand();
        ICommand CreateShowServerStatusDialogCommand();
        ICommand CreateDisconnectAllCommand();
        ICommand CreateExitCommand();
        ICommand CreateUserPermissionsCommand();
        ICommand CreateDeviceSearchCommand();
        ICommand CreateAddDevicesFromIPRangeCommand();
        ICommand CreateAddDeviceCommand();
        ICommand CreateReplaceDeviceCommand();
        ICommand CreateMyCalmeLixmand();
        ICommand CreateLogSettingsCommand();
        ICommand CreateOnlineSupportCommand();
        ICommand CreateClientConfigurationSheetCommand();
        ICommand CreateServerConfigurationSheetCommand();
        ICommand CreateSystemReportCommand();
        ICommand CreateAboutCommand();
        ICommand CreateCustomizeCommand();
        ICommand CreateRestorePointSettingsCommand();
        ICommand CreateUpgradeFirmwareSettingsCommand();
    }
}
