/*
 * Supplies the device list's commands, with one factory method per action: date and time, IP
 * assignment, reload, restart, factory reset, password and user handling, upgrade, application
 * install, configuration, restore points, certificates, Dot1X, combined settings, data collection
 * and HTTPS. Every method takes the same DeviceSelectionCommandParameters and returns an ICommand.
 * A caller therefore passes one selection object and binds whatever command comes back.
 */
using System.Windows.Input;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    public interface IDeviceListCommandProvider
    {
        /// <summary>
        /// Every member below has this shape, including CollectDataCommands despite its different
        /// name. Adding an action means declaring one more method of this form, and every
        /// implementing provider must then supply it.
        /// </summary>
        ICommand ProvideDateTimeCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideAssignIPCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideReloadCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideRestartCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideFactoryResetCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideSetPasswordCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideAddUserCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideRemoveUserCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideListUsersCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideUpgradeCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideInstallApplicationCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideSaveConfigurationCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideDeviceConfigurationCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideCreateRestorePointCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideRestoreCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideCertificateInventoryCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideDot1XSettingsCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideCombinedSettingsCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideInstallCSCertificatesCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideDeleteCertificatesCommand(DeviceSelectionCommandParameters parameters);
        /// <summary>
        /// Provides command for collecting debug data from device.
        /// </summary>
        /// <param name="parameters">A list of devices </param>
        ICommand CollectDataCommands(DeviceSelectionCommandParameters parameters);
        ICommand ProvideHttpsEnableCommand(DeviceSelectionCommandParameters parameters);
    }
}
