/*
 * Keeps the cache of device DTOs and each device's parent zone in step with target records.
 * CreateDevice builds every DTO, converting the status string and requiring a NiceName. The parent
 * zone comes from the caller or, during Initialize, from whichever zone target lists the device as
 * a child. UpdateParent, UnassignDevices and GetDevicesInZone all work from the Parent reference,
 * matching zones by id.
 */
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Device.Exceptions;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Exceptions;
using Lannetor.Component.Shared.Enum;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Device;

public class DeviceService : IDeviceService
{
    private readonly IDtoCache<DeviceDto> _cache;
    private readonly ILogger<DeviceService> _logger;

    public DeviceService(IDtoCache<DeviceDto> cache, ILogger<DeviceService> logger)
    {
        _cache = cache;
        _logger = logger;
    }
    
    public List<DeviceDto> GetAllDevices() => _cache.GetAll();
    
    /// <summary>
    /// A device counts as assigned whenever Parent is set; UnassignedDevices is the rest, taken
    /// from a second GetAll call and DeviceDto's default equality.
    /// </summary>
    public List<DeviceDto> AssignedDevices => _cache.GetAll().Where(device => device.Parent != null).ToList();
    
    public List<DeviceDto> UnassignedDevices => _cache.GetAll().Except(AssignedDevices).ToList();

    public void Initialize(List<TargetDto> deviceTargets, List<TargetDto> parentZoneTargets, List<ZoneTreeNode> parentZones)
    {
        _cache.Initialize([]);
        foreach (var deviceTarget in deviceTargets)
        {
            try
            {
                // The first zone target whose Children contains this device id is taken as its
                // parent; when none does, parent is null and the zone lookup compares ids against
                // null.
                var parent = parentZoneTargets.Find(zoneTarget => zoneTarget.Children.Contains(deviceTarget.Id));
                var parentZone = parentZones.Find(zone => zone.Id == parent?.Id);
                var device = AddDevice(deviceTarget, parentZone);
                if (device == null)
                {
                    _logger.LogError("Could not add device ({target}) with parent ({parent}) to cache. Cache is now out of sync.", deviceTarget, parentZone);
                }
            }
            catch (DeviceException e)
            {
                _logger.LogError(e, "Could not create cached item of device with id [{id}] during initialization.", deviceTarget.Id);
                // The error is logged with the device id and rethrown, so one bad status or
                // missing name aborts the rest of initialization.
                throw;
            }
        }
    }

    public DeviceDto? AddDevice(TargetDto target, ZoneTreeNode? parent = null)
    {
        var device = CreateDevice(target, parent);

        return _cache.Add(device) ? device : null;
    }

    public bool TryGetDevice(string deviceId, out DeviceDto? device)
    {
        return _cache.TryGet(deviceId, out device);
    }

    public DeviceDto? RemoveDevice(TargetDto target)
    {
        if (!_cache.TryGet(target.Id, out var device))
        {
            _logger.LogWarning("Device, {Target}, was not removed because it did not exist in the cache.", target);
            return null;
        }

        return _cache.Remove(device) ? device : null;
    }

    public bool UpdateDevice(TargetDto target, ZoneTreeNode? parent = null)
    {
        if (!_cache.TryGet(target.Id, out _))
        {
            _logger.LogError("Failed to update device, {target}, because it was not found in the cache.", target);
            return false;
        }
        var device = CreateDevice(target, parent);
        // The device passed to Update is built fresh from the target, so its Parent is whatever is
        // passed here, null by default, not the cached parent.
        return _cache.Update(device);
    }

    public bool UpdateDevice(DeviceDto device) => _cache.Update(device);
    
    public void UpdateParent(TargetDto updatedParentTargetZone, ZoneTreeNode updatedParentZone)
    {
        // New children are attached before removed ones are detached. Example: zone Z now lists
        // [a, b]; a has parent Z, b has parent Y, c has parent Z. FindNewDevices yields b, which
        // moves to Z; FindRemovedDevices then yields only c, whose Parent is cleared.
        var newDevices = FindNewDevices(updatedParentTargetZone);
        foreach (var device in newDevices)
        {
            device.Parent = updatedParentZone;
            UpdateDevice(device);
        }
        
        var removedDevices = FindRemovedDevices(updatedParentTargetZone);
        foreach (var device in removedDevices)
        {
            device.Parent = null;
            _cache.Update(device);
        }
    }

    public List<DeviceDto> GetDevicesInZone(ZoneTreeNode zone)
    {
        // A device belongs to the zone when its Parent id matches any node Descendants returns; a
        // device with no parent is compared as a null id.
        var descendantZones = zone.Descendants();
        return GetAllDevices()
            .Where(device => descendantZones.Contains(z => z.Id == device.Parent?.Id))
            .ToList();
    }

    public void UnassignDevices(List<ZoneTreeNode> removedZones)
    {
        var removedZoneDevices = GetAllDevices()
            .Where(device => removedZones.Contains(zone => zone.Id == device.Parent?.Id));
        foreach (var device in removedZoneDevices)
        {
            device.Parent = null;
            _cache.Update(device);;
        }
    }

    public void ClearCache() => _cache.Clear();

    /// <summary>
    /// Status is evaluated before NiceName, so an unsupported status string throws first;
    /// ContentType is left unset.
    /// </summary>
    private static DeviceDto CreateDevice(TargetDto target, ZoneTreeNode? parent) =>
        new()
        {
            Id = target.Id,
            Enabled = target.Enabled,
            Status = DeviceStatusService.CreateDeviceStatus(target.Status),
            NiceName = target.NiceName ?? throw new DeviceException("Device must have a nice name"),
            Parent = parent,
            Sources = target.Sources
        };
    
    private List<DeviceDto> FindNewDevices(TargetDto updatedTarget)
    {
        var allDevices = GetAllDevices();
        
        // Find devices that are supposed to be children of the updated parent
        var deviceCandidates = allDevices.Where(device => updatedTarget.Children.Contains(device.Id)).ToList();
        
        // Devices listed in Children whose parent is another zone, or none, are the ones to
        // attach.
        return deviceCandidates
            .Where(device => device.Parent?.Id != updatedTarget.Id)
            .Select(device => device)
            .ToList();
    }
    
    private List<DeviceDto> FindRemovedDevices(TargetDto updatedZoneTarget)
    {
        var allDevices = GetAllDevices();
        var originalChildren = allDevices.Where(device => device.Parent?.Id == updatedZoneTarget.Id);
        
        // Devices parented to this zone but no longer listed in its Children are the ones to
        // detach.
        return originalChildren
            .Where(device => !updatedZoneTarget.Children.Contains(device.Id))
            .ToList();
    }
}
