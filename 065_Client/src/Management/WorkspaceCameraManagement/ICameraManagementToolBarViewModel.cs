/*
 * Declares the camera management toolbar. It has commands to add devices in general, from an IP
 * range or from one address, to replace a device and to report on devices, plus a settable
 * visibility for the management buttons.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;



namespace Client.Management.WorkspaceCameraManagement
{
    public interface ICameraManagementToolBarViewModel : IToolBarViewModelBase, IViewModelBase, INotifyPropertyChanged
    {
        ICommand AddDevicesCommand { get; }
        ICommand AddDevicesFromIPRangeCommand { get; }
        ICommand AddDeviceFromAddressCommand { get; }
        ICommand ReplaceCommand { get; }
        ICommand DeviceReportCommand { get; }
        Visibility ManageDevicesButtonsVisibility { get; set; }
    }
}
