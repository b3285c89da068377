namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Shows the message for a device discovery result of one kind of discovery request; what
    /// <see cref="ErrorHandlerFactory"/> hands out.
    /// </summary>
    internal interface IErrorHandler
    {
        /// <returns>True when a message was shown.</returns>
        bool DisplayErrorMessage( IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto);
    }
}
