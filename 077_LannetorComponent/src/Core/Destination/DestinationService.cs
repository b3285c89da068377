/*
 * Maintains the cache of destination DTOs built from raw target records, linking each destination
 * to the zone and device objects its Children ids name. Initialize resets the cache and runs
 * AddDestination per target. Add and Update both build a fresh DestinationDto through
 * GetZoneChildren and GetDeviceChildren, so Zones and Devices reflect the lists passed on that
 * call. Update and Remove need the id to be cached already, and return null after logging when it
 * is not.
 */
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Destination.Exceptions;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Microsoft.Extensions.Logging;
namespace Lannetor.Component.Core.Destination;

public class DestinationService : IDestinationService
{
    private readonly IDtoCache<DestinationDto> _cache;
    private readonly ILogger<DestinationService> _logger;

    public DestinationService(IDtoCache<DestinationDto> cache, ILogger<DestinationService> logger)
    {
        _cache = cache;
        _logger = logger;
    }
    
    public List<DestinationDto> GetAllDestinations() => _cache.GetAll();

    public bool TryGetDestination(string? destinationId, out DestinationDto? destination)
        => _cache.TryGet(destinationId, out destination);

    public void Initialize(List<TargetDto> allDestinations, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices)
    {
        // The cache starts from an empty list and is filled one target at a time, so a failed Add
        // is logged and the loop goes on; a missing NiceName, though, throws DestinationException
        // out of Initialize and skips the remaining targets.
        _cache.Initialize([]);
        foreach (var destination in allDestinations)
        {
            if(AddDestination(destination, allZones, allDevices) == null) 
                _logger.LogError($"Failed to add destination {destination} to the cache");
        }
    }
    
    /// <summary>
    /// Returns the new DTO when the cache's Add reports true and null otherwise; a target with no
    /// NiceName throws DestinationException before the cache is touched.
    /// </summary>
    public DestinationDto? AddDestination(TargetDto destination, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices)
    {
        // update the DestinationService cache
        var zoneChildren = GetZoneChildren(destination, allZones);
        var deviceChildren = GetDeviceChildren(destination, allDevices);
        var destinationDto = new DestinationDto
        {
            Id = destination.Id,
            NiceName = destination.NiceName ??
                       throw new DestinationException($"Updated destination did not contain a NiceName. Target object: {destination}"),
            Enabled = destination.Enabled,
            Zones = zoneChildren,
            Devices = deviceChildren
        };
        
        // Add to cache
        return _cache.Add(destinationDto) ? destinationDto : null;
    }
    
    public DestinationDto? RemoveDestination(TargetDto target)
    {
        if (!_cache.TryGet(target.Id, out var destination))
        {
            _logger.LogWarning("Destination, {Target}, was not removed because it did not exist in the cache.", target);
            return null;
        }
        // Removes the cached instance found by id rather than a DTO built from the target, and
        // returns it only if the cache reports success.
        return _cache.Remove(destination) ? destination : null;
    }
    
    public DestinationDto? UpdateDestination(TargetDto updatedDestinationTarget, List<ZoneTreeNode> allZones, List<DeviceDto> allDevices)
    {
        // Only existence is checked here; the DTO handed to Update below is rebuilt entirely from
        // the target.
        if (!_cache.TryGet(updatedDestinationTarget.Id, out _))
        {
            _logger.LogError("Failed to update destination, {target}, because it was not found in the cache.", updatedDestinationTarget);
            return null;
        }
        
        // update the DestinationService cache
        var zoneChildren = GetZoneChildren(updatedDestinationTarget, allZones);
        var deviceChildren = GetDeviceChildren(updatedDestinationTarget, allDevices);
        var destinationDto = new DestinationDto
        {
            Id = updatedDestinationTarget.Id,
            NiceName = updatedDestinationTarget.NiceName ??
                       throw new DestinationException($"Updated destination did not contain a NiceName. Target object: {updatedDestinationTarget}"),
            Enabled = updatedDestinationTarget.Enabled,
            Zones = zoneChildren,
            Devices = deviceChildren
        };
        
        // Update cache
        return _cache.Update(destinationDto) ? destinationDto : null;
    }
    
    public void ClearCache() => _cache.Clear();
    
    private static List<ZoneTreeNode> GetZoneChildren(TargetDto destination, List<ZoneTreeNode> allZones)
    {
        var zones = new List<ZoneTreeNode>();
        // Children holds zone and device ids together, and each helper keeps the ids its own list
        // knows. Example: Children ["z1", "d1", "x"] with z1 a zone and d1 a device gives Zones
        // [z1] and Devices [d1], and "x" is dropped silently. Order follows Children, and a
        // repeated id is added twice.
        foreach (var childId in destination.Children)
        {
            var zone = allZones.Find(zone => zone.Id == childId);

            if (zone != null)
            {
                zones.Add(zone);
            }
        }
        return zones;
    }
    
    private static List<DeviceDto> GetDeviceChildren(TargetDto destination, List<DeviceDto> allDevices)
    {
        var devices = new List<DeviceDto>();
        foreach (var childId in destination.Children)
        {
            // Find returns the first device with a matching id, or null when none matches, which
            // the check below skips.
            var device = allDevices.Find(device => device.Id == childId);

            if (device != null)
            {
                devices.Add(device);
            }
        }
        return devices;
    }
}
