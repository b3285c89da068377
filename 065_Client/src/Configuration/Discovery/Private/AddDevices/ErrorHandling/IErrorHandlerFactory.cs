using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Picks the error handler for a discovery scenario.
    /// </summary>
    internal interface IErrorHandlerFactory
    {
        IErrorHandler GetErrorHandler(DiscoveryTypeDto discoveryTypeDto);
    }
}
