/*
 * Dialog state with a single option flag. Its checkbox is visible only when the caller passes
 * allowOnAllDevices as true, and AllowOnAllDevices holds what the user picked.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class SwitchFromHostnameToIpDialogViewModel : DialogViewModelBase
    {
        public SwitchFromHostnameToIpDialogViewModel(bool allowOnAllDevices = false)
        {
            AllowOnAllDevicesVisibility = allowOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility AllowOnAllDevicesVisibility { get => Get<Visibility>(); private set => Set(value); }

        public bool AllowOnAllDevices { get => Get<bool>(); set => Set(value); }
    }
}
