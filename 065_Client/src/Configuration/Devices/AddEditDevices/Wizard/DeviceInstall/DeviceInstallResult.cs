/*
 * Pairs a discovered device with the outcome of its add operation for display in the install
 * results. Its address, MAC and model come straight from the device, and the status text is built
 * from the result each time it is read.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    using WindowsClientApi.DeviceHandling.Devices;

    using Client.Common.UI.Converters;

    public class DeviceInstallResult
    {
        private readonly DiscoveredDevice discoveredDevice;

        private readonly DeviceOperationResult deviceOperationResult;

        public DeviceInstallResult(DiscoveredDevice discoveredDevice, DeviceOperationResult deviceOperationResult)
        {
            this.discoveredDevice = discoveredDevice;
            this.deviceOperationResult = deviceOperationResult;
        }

        public DisplayAddress DisplayAddress => this.discoveredDevice.DisplayAddress;

        public string MacAddress => this.discoveredDevice.MacAddress;

        public string Model => this.discoveredDevice.Model;

        /// <summary>
        /// Formats the result as a device operation through the shared converter.
        /// </summary>
        public string Status => DeviceOperationResultToStringConverter.GetText(this.deviceOperationResult, OperationTargetType.Device);
    }
}
