using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Builds the rows and default names of the auxiliary devices a search found.
    /// </summary>
    public interface IDiscoveredAuxDeviceService
    {
        IEnumerable<DiscoveredAuxDeviceViewModel> CreateDiscoveredAuxDeviceViewModels(IEnumerable<DiscoveredAuxiliaryDeviceDto> discoveredDevices, IEnumerable<string> existingNames);

        string CreateDefaultName(string deviceModel, IEnumerable<string> existingDeviceNames);

        bool IsAuxDevice(string deviceModel);
    }
}
