/*
 * Device registry seeded by Initialize from device targets, their parent zone targets and zones,
 * exposing assigned and unassigned device lists.
 */
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Device;

public interface IDeviceService
{
    List<DeviceDto> AssignedDevices { get; }

    List<DeviceDto> UnassignedDevices { get; }

    List<DeviceDto> GetAllDevices();

    bool TryGetDevice(string deviceId, out DeviceDto? device);

    List<DeviceDto> GetDevicesInZone(ZoneTreeNode zone);

    void Initialize(List<TargetDto> deviceTargets, List<TargetDto> parentZoneTargets, List<ZoneTreeNode> parentZones);

    /// <summary>
    /// The parent zone is optional and defaults to null.
    /// </summary>
    DeviceDto AddDevice(TargetDto target, ZoneTreeNode? parent = null);

    DeviceDto RemoveDevice(TargetDto target);

    /// <summary>
    /// One overload takes a target with a required parent zone, the other a finished DeviceDto;
    /// both return bool.
    /// </summary>
    bool UpdateDevice(TargetDto target, ZoneTreeNode parent);

    bool UpdateDevice(DeviceDto target);

    void UpdateParent(TargetDto updatedParentTargetZone, ZoneTreeNode updatedParentZone);

    void UnassignDevices(List<ZoneTreeNode> removedZones);

    void ClearCache();
}
