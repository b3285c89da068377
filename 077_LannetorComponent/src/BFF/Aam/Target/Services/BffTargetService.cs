using Lannetor.Component.BFF.Aam.Target.Extensions;
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;

namespace Lannetor.Component.BFF.Aam.Target.Services;

public class BffTargetService(ITargetService targetService, IZoneService zoneService, IZoneStatusService zoneStatusService) : IBffTargetService
{
    public GetTargetsResponseModel GetTargets(bool withDeviceFolder, string? zoneId = null)
    {
        List<ZoneTreeNode> zones;
        if (zoneId is null)
        {
            zones = targetService.GetZones();
        }
        else if (zoneService.TryGetZone(zoneId, out var zone))
        {
            zones = zone.Descendants();
        }
        else
        {
            throw new ArgumentException("Unknown zone " + zoneId, nameof(zoneId));
        }

        var zoneIds = zones.Select(zone => zone.Id).ToHashSet();
        var devices = withDeviceFolder
            ? targetService.GetAllDevices().AssignedDevices().Where(device => zoneIds.Contains(device.Parent!.Id)).ToList().ToDeviceModels(zones)
            : [];

        return new GetTargetsResponseModel
        {
            Zones = zones.Select(zone => new ZoneModel
            {
                Id = zone.Id,
                NiceName = zone.NiceName,
                ZoneDeviceHealth = zoneStatusService.GetZoneDeviceStatus(zone).ZoneDeviceHealth,
                Parent = zone.Parent?.Id,
                UiDisabled = zone.UiDisabled,
            }).ToList(),
            Devices = devices,
        };
    }
}
