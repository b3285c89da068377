/*
 * Handler for plain discovery: it ignores its arguments, publishes nothing and always returns
 * false, so no error is shown.
 */
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class NoErrorHandler : INoErrorHandler
    {
        public bool DisplayErrorMessage(
            IEnumerable<IDiscoveredDeviceViewModel> existingCameras,
            DiscoveredDevice discoveredDevice,
            DiscoveryResultTypeDto resultTypeDto)
        {
            return false;
        }
    }
}
