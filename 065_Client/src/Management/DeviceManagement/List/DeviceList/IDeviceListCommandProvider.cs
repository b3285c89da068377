/*
 * Declares a source of commands for the device list, grouped by device, users, firmware and apps,
 * and configuration. Every member takes the same DeviceSelectionCommandParameters and returns one
 * ICommand, so each action is built for the selection that is passed in.
 */
using System.Windows.Input;
using Client.Management.DeviceManagement.List.DeviceList.Commands;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public interface IDeviceListCommandProvider
    {
        // Device
        ICommand ProvideReplaceDeviceCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideAssignIPCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideReloadCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideRestartCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideFactoryResetCommand(DeviceSelectionCommandParameters parameters);

        // Users
        ICommand ProvideSetPasswordCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideAddUserCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideRemoveUserCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideListUsersCommand(DeviceSelectionCommandParameters parameters);

        // Firmware and Apps
        ICommand ProvideUpgradeCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideInstallApplicationCommand(DeviceSelectionCommandParameters parameters);

        // Configuration
        ICommand ProvideSaveConfigurationCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideDeviceConfigurationCommand(DeviceSelectionCommandParameters parameters);
        /// <summary>
        /// One member covers both enabling and disabling 802.1X rather than a pair of separate
        /// commands, and the HTTPS member below has the same shape.
        /// </summary>
        ICommand ProvideDot1XEnableOrDisableCommand(DeviceSelectionCommandParameters parameters);
        /// <summary>
        /// This member lacks the Provide prefix the other members use, but it has the same
        /// signature: a selection in, one command out.
        /// </summary>
        ICommand CollectDataCommands(DeviceSelectionCommandParameters parameters);
        ICommand ProvideHttpsEnableOrDisableCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideViewCertificatesCommand(DeviceSelectionCommandParameters parameters);
        /// <summary>
        /// Switching the communication mode to IP and to hostname are two separate commands, unlike
        /// the single enable-or-disable members.
        /// </summary>
        ICommand ProvideSwitchCommunicationModeToIpCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideSwitchCommunicationModeToHostnameCommand(DeviceSelectionCommandParameters parameters);
        /// <summary>
        /// Connection information and connection credentials are changed through separate commands.
        /// </summary>
        ICommand ProvideChangeConnectionInformationCommand(DeviceSelectionCommandParameters parameters);
        ICommand ProvideChangeConnectionCredentialsCommand(DeviceSelectionCommandParameters parameters);

        ICommand ProvideSetConfigurationAdvancedCommand(DeviceSelectionCommandParameters parameters);
    }
}
