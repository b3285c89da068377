using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.BFF.Aam.Target.Services;

public class BffDeviceService : IBffDeviceService
{
    private readonly ITargetService _targetService;

    public BffDeviceService(ITargetService targetService)
    {
        _targetService = targetService;
    }
    
    /// <summary>
    /// Fetches all devices and groups their names depending on their current device status.
    /// </summary>
    /// <returns>A <see cref="DeviceStatusModel"/> containing lists of device names grouped by their current device status.</returns>
    public DeviceStatusModel GetDeviceStatus()
    {
        // Each device lands in at most one list. Devices with any other status appear in none, and
        // duplicate names are kept.
        var devices = _targetService.GetAllDevices();

        return new DeviceStatusModel()
        {
            DevicesOnline = devices.Where(t => t.Status == DeviceStatus.Online).Select(t => t.NiceName).ToList(),
            DevicesOffline = devices.Where(t => t.Status == DeviceStatus.Offline).Select(t => t.NiceName).ToList(),
            DevicesPlaying = devices.Where(t => t.Status == DeviceStatus.Playing).Select(t => t.NiceName).ToList()
        };
    }
}
