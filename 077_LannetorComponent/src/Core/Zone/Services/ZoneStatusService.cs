/*
 * Builds a zone status model from the devices that the device service reports for a given zone.
 * The service keeps no state of its own.
 */
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone.Services;

public class ZoneStatusService : IZoneStatusService
{
    private readonly IDeviceService _deviceService;

    public ZoneStatusService(IDeviceService deviceService)
    {
        _deviceService = deviceService;
    }

    public ZoneStatusModel GetZoneDeviceStatus(ZoneTreeNode zone)
    {
        var devices = _deviceService.GetDevicesInZone(zone);
        return new ZoneStatusModel(devices);
    }
}
