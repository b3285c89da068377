namespace Client.Discovery.Private.AddDevices
{
    using System.Collections.Generic;

    /// <summary>
    /// What callers use of <see cref="DeviceDefaultNameService"/>.
    /// </summary>
    public interface IDeviceDefaultNameService
    {
        string GetDefaultName(DiscoveredDevice discoveredDevice);

        string GetIndexedName(string model, string viewAreaName, ICollection<string> existingCameraNames);
    }
}
