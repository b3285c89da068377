/*
 * Contract for producing a discovered device's default name.
 */
namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal interface IDeviceDefaultNameService
    {
        string GetDefaultName(DiscoveredDevice discoveredDevice);
    }
}
