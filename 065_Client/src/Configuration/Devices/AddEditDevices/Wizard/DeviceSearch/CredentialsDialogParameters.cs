/*
 * Bundles the device the credentials dialog acts on with the other devices whose credentials
 * failed, so both reach the dialog's view model constructor as one object.
 */
using Telvonex.Core.Contracts;
using System.Collections.Generic;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class CredentialsDialogParameters
    {
        public IDiscoveredDeviceViewModel Device { get; private set; }
        public IEnumerable<IDiscoveredDeviceViewModel> DevicesWithInvalidCredentials { get; private set; }

        public CredentialsDialogParameters(IDiscoveredDeviceViewModel device, IEnumerable<IDiscoveredDeviceViewModel> devicesWithInvalidCredentials)
        {
            // Only the device is checked here, so the list may be null; the view model's
            // constructor is what rejects a null list.
            Parameter.RequiresNotNull(device);

            Device = device;
            DevicesWithInvalidCredentials = devicesWithInvalidCredentials;
        }
    }
}
