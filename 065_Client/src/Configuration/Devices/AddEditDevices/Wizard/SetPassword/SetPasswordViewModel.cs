/*
 * Read-only display projection of one DiscoveredDevice showing its address, MAC address and model;
 * DisplayAddress is rebuilt from the device on each read.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Devices.AddEditDevices.Wizard;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword
{
    public class SetPasswordViewModel : ViewModelBase
    {
        private readonly DiscoveredDevice discoveredDevice;

        public SetPasswordViewModel(DiscoveredDevice discoveredDevice)
        {
            this.discoveredDevice = discoveredDevice;
        }

        public DisplayAddress DisplayAddress
        {
            get { return discoveredDevice.DisplayAddress; }
        }

        public string MacAddress
        {
            get
            {
                return discoveredDevice.MacAddress;
            }
        }

        public string Model
        {
            get
            {
                return discoveredDevice.Model;
            }
        }
    }
}
