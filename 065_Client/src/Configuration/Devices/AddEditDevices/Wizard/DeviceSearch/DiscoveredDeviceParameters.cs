/*
 * Bundles what a discovered-device view model needs: the found device, a callback that opens the
 * credentials dialog, and a delegate giving the page's current check-new-devices state. All three
 * are required to be non-null.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    using System;
    using Telvonex.Core.Contracts;

    public class DiscoveredDeviceParameters
    {
        public DiscoveredDeviceParameters(DiscoveredDevice device, Action<IDiscoveredDeviceViewModel> editCredentials, Func<bool> shouldCheckDevices)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(editCredentials);
            Parameter.RequiresNotNull(shouldCheckDevices);

            this.Device = device;
            this.EditCredentials = editCredentials;
            this.ShouldCheckDevices = shouldCheckDevices;
        }

        public DiscoveredDevice Device { get; private set; }

        public Action<IDiscoveredDeviceViewModel> EditCredentials { get; private set; }

        /// <summary>
        /// A delegate rather than a bool, so the value is read when it is needed and later header
        /// toggles are seen.
        /// </summary>
        public Func<bool> ShouldCheckDevices { get; private set; }
    }
}
