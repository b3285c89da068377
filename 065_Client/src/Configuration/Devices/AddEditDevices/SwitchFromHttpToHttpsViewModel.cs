/*
 * Dialog state with one boolean option, AllowOnAllDevices. The constructor sets whether the option
 * is visible or collapsed, and the default false hides it.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class SwitchFromHttpToHttpsViewModel : DialogViewModelBase
    {
        public SwitchFromHttpToHttpsViewModel(bool allowOnAllDevices = false)
        {
            AllowOnAllDevicesVisibility = allowOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility AllowOnAllDevicesVisibility
        {
            get { return Get<Visibility>(); }
            // The setter is private, so outside code cannot change the visibility after
            // construction.
            private set { Set(value); }
        }

        public bool AllowOnAllDevices
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
