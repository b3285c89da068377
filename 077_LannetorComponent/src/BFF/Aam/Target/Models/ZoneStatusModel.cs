using Lannetor.Component.BFF.Aam.Target.Enums;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.BFF.Aam.Target.Models;

/// <summary>
/// Online and offline counts of the devices in a zone (and its sub-zones), and the health they
/// add up to: all online, some, none, or no devices at all. Any state but Offline counts as
/// online (a playing device is reachable).
/// </summary>
public class ZoneStatusModel
{
    public ZoneStatusModel(IReadOnlyCollection<DeviceDto> devices)
    {
        DevicesOffline = devices.Count(device => device.Status == DeviceStatus.Offline);
        DevicesOnline = devices.Count - DevicesOffline;
        ZoneDeviceHealth = devices.Count == 0 ? ZoneDeviceHealth.Empty
            : DevicesOffline == 0 ? ZoneDeviceHealth.Online
            : DevicesOnline == 0 ? ZoneDeviceHealth.Offline
            : ZoneDeviceHealth.Partial;
    }

    public int DevicesOnline { get; }

    public int DevicesOffline { get; }

    public ZoneDeviceHealth ZoneDeviceHealth { get; }
}
