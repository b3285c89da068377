namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// What callers use of <see cref="VerifyCredentialErrorHandler"/>.
    /// </summary>
    internal interface IVerifyCredentialErrorHandler : IErrorHandler
    {
        bool DisplayErrorMessage( IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto);
    }
}
