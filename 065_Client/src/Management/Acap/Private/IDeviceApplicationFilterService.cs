namespace Client.Management.Acap.Private;

using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Acap;
using System.Threading;

/// <summary>
/// Filters devices for applications: pairs compatible devices with their capabilities, and splits
/// device application lists into connectable and not connectable devices.
/// </summary>
internal interface IDeviceApplicationFilterService
{
    /// <summary>
    /// Returns a dictionary keyed by device view model.
    /// </summary>
    Task<IDictionary<DeviceViewModel, AcapCapabilityDto>> GetApplicationCompatibleDevicesWithCapabilitiesAsync(IReadOnlyList<DeviceViewModel> devices,
        CancellationToken ct);

    IReadOnlyList<DeviceAcapsDto> GetConnectableDevices(IReadOnlyList<DeviceAcapsDto> devices);

    IReadOnlyList<DeviceAcapsDto> GetNotConnectableDevices(IReadOnlyList<DeviceAcapsDto> devices);
}
