using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Handles error messages for the "No error scenario, basically doesn't show anything.
    /// </summary>
    internal class NoErrorHandler : INoErrorHandler
    {
        /// <summary>
        /// Shows no error message.
        /// </summary>
        /// <returns>Always returns false.</returns>
        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto)
        {
            // Never publishes a message, unlike the other handlers, which publish even on success.
            return false;
        }
    }
}
