/*
 * Declares parameterless factory methods that each return a WPF ICommand for an application menu
 * entry, so a menu view model can take its commands from an implementation of this contract.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.ApplicationWindow.Acm
{
    public interface IApplicationMenuCommandsProvider
    {
        ICommand CreateDeviceReportCommand();

        ICommand CreateNewConnectionCommand();

        ICommand CreateServerListsCommand();

        ICommand CreateShowServerStatusDialogCommand();

        ICommand CreateDisconnectAllCommand();

        ICommand CreateExitCommand();

        ICommand CreateDeviceSearchCommand();

        ICommand CreateAddDevicesFromIPRangeCommand();

        ICommand CreateAddDeviceCommand();

        ICommand CreateReplaceDeviceCommand();

        ICommand CreateOnlineSupportCommand();

        ICommand CreateClientConfigurationSheetCommand();

        ICommand CreateServerConfigurationSheetCommand();

        /// <summary>
        /// Overload taking a ServerId; it is the only creator in this contract that receives an
        /// argument.
        /// </summary>
        ICommand CreateServerConfigurationSheetCommand(ServerId serverId);

        ICommand CreateSystemReportCommand();

        ICommand CreateAboutCommand();
    }
}
