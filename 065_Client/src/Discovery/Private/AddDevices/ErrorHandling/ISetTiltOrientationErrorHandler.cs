namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// What callers use of <see cref="SetTiltOrientationErrorHandler"/>.
    /// </summary>
    internal interface ISetTiltOrientationErrorHandler : IErrorHandler
    {
        bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto);
    }
}
