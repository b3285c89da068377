/*
 * A toolbar view model that offers five device commands and a settable visibility for the manage
 * devices buttons.
 */
using System.Windows;
using System.Windows.Input;

namespace Client.Management.DeviceManagement
{
    public interface ICameraManagementToolBarViewModel
    {
        ICommand AddDevicesCommand { get; }

        ICommand AddDevicesFromIPRangeCommand { get; }

        ICommand AddDeviceFromAddressCommand { get; }

        ICommand ReplaceCommand { get; }

        ICommand DeviceReportCommand { get; }

        Visibility ManageDevicesButtonsVisibility { get; set; }
    }
}
