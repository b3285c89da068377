using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Shows the message for a device discovery result of one discovery scenario.
    /// </summary>
    internal interface IErrorHandler
    {
        /// <returns>True when a message was shown.</returns>
        bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto);
    }
}
