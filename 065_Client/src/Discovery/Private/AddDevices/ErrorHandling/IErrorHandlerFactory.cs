namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// What callers use of <see cref="ErrorHandlerFactory"/>.
    /// </summary>
    internal interface IErrorHandlerFactory
    {
        IErrorHandler GetErrorHandler(DiscoveryTypeDto discoveryTypeDto);
    }
}
