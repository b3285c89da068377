/*
 * Declares the replace-wizard page where a source and a target device are chosen. Each side has
 * its own selection command plus read-only text and image for display. A settable warning text and
 * warning visibility let the page show or hide a message.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;

using WindowsClientApi.DeviceHandling.Devices;



namespace Client.Management.RestorePoint.ReplaceWizard.SelectDevices
{
    public interface ISelectDevicesControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        ManageableDeviceDto SourceDevice { get; set; }
        ManageableDeviceDto TargetDevice { get; set; }
        ICommand SelectSourceDeviceCommand { get; }
        ICommand SelectTargetDeviceCommand { get; }
        string SourceDeviceText { get; }
        string TargetDeviceText { get; }
        ImageSource SourceDeviceImage { get; }
        ImageSource TargetDeviceImage { get; }
        Visibility WarningMessageVisibility { get; set; }
        string WarningMessageText { get; set; }
    }
}
