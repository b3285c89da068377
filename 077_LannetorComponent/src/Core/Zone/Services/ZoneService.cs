/*
 * Keeps a zone tree in a cache built from target DTOs and passes changes through to it. Add,
 * remove and update calls return the affected nodes, or null or an empty list on failure after
 * logging. Initialize must run before lookups.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Cache;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Exceptions;

namespace Lannetor.Component.Core.Zone.Services;

public class ZoneService : IZoneService
{ 
    private readonly IZoneCache _zoneCache;
    private readonly ILogger<ZoneService> _logger;

    public ZoneService(IZoneCache cache, ILogger<ZoneService> logger)
    {
        _zoneCache = cache;
        _logger = logger;
    }

    public void Initialize(string rootZoneId, List<TargetDto> allTargets)
    {
        // The root is found by matching rootZoneId against target Ids. With no match,
        // ZoneException is thrown and the cache is left unchanged.
        var root = allTargets.Find(zone => zone.Id.Equals(rootZoneId));
        if (root == null) throw new ZoneException("Missing All zones node");

        _zoneCache.Initialize(root, allTargets);
    }

    public List<ZoneTreeNode> GetAllZones() => _zoneCache.GetAllZones();

    public bool TryGetZone(string zoneId, out ZoneTreeNode? zone) => _zoneCache.TryGetZone(zoneId, out zone);

    /// <summary>
    /// The result keeps the cache's order, not the order of zoneDtos. DTOs with no cached zone are
    /// ignored.
    /// </summary>
    public List<ZoneTreeNode> GetZones(List<ZoneDto> zoneDtos)
    {
        return _zoneCache.GetAllZones().Where(zone => zoneDtos.Contains(zoneDto => zoneDto.Id == zone.Id)).ToList();
    }

    public ZoneTreeNode? AddZone(TargetDto newZone, List<TargetDto> updatedTargets)
    {
        // The parent is the first updated target whose Children list holds the new zone's Id. If
        // none does, nothing is added and null is returned.
        var targetWhereAdded = updatedTargets.Find(updatedTarget => updatedTarget.Children.Contains(newZone.Id));
        if (targetWhereAdded is null)
        {
            _logger.LogError("Updated targets did not contain the target {NewTargetId} that was added", newZone.Id);
            return null;
        }

        return _zoneCache.Add(newZone, targetWhereAdded.Id);
    }

    /// <summary>
    /// Returns the removed node's Descendants(). An unknown Id or a failed cache removal both give
    /// an empty list.
    /// </summary>
    public List<ZoneTreeNode> RemoveZones(TargetDto removedTarget)
    {
        if (!_zoneCache.TryGetZone(removedTarget.Id, out var removedZone))
        {
            _logger.LogInformation("Could not remove zone because it was not in the list of zones. Id: {zoneId}", removedTarget.Id);
            return new List<ZoneTreeNode>();
        }

        if (!_zoneCache.Remove(removedZone.Id))
        {
            _logger.LogError("Failed to remove parent from zone, with Id {zoneId}", removedZone.Id);
            return new List<ZoneTreeNode>();
        }
        return removedZone.Descendants();
    }

    public List<ZoneTreeNode> UpdateZone(TargetDto zone)
    {
        var result = _zoneCache.Update(zone);
        if (result == null)
        {
            _logger.LogError("Could not update zone with id {updatedZoneId}", zone.Id);
            return new List<ZoneTreeNode>();
        }
        return result.Descendants();
    }

    public List<ZoneTreeNode> Update(ZoneTreeNode zone)
    {
        var result = _zoneCache.Update(zone);
        if (result == null)
        {
            _logger.LogError("Could not update zone with id {updatedZoneId}", zone.Id);
            return new List<ZoneTreeNode>();
        }
        // After the cache update, the caller's NiceName is copied onto the cached node.
        result.NiceName = zone.NiceName;
        return result.Descendants();
    }

    public void ClearCache()
    {
        _zoneCache.Clear();
    }

    /// <summary>
    /// An empty result for one target is logged as a warning, but the loop goes on. The result
    /// joins every target's nodes in input order.
    /// </summary>
    public List<ZoneTreeNode> RemoveZones(List<TargetDto> removedTargets)
    {
        var result = new List<ZoneTreeNode>();
        foreach (var removedTarget in removedTargets)
        {
            var nodes = RemoveZones(removedTarget);
            if (nodes.IsEmpty())
            {
                _logger.LogWarning("Failed to remove zones {RemovedZone}", removedTarget);
            }
            result.AddRange(nodes);
        }

        return result;
    }

    /// <summary>
    /// Pairs each cached child that the updated target lists but the zone does not yet have with
    /// the zone. For example, children [a], updated [a, b, x] with x uncached gives [(b, zone)].
    /// </summary>
    private List<(ZoneTreeNode, ZoneTreeNode)> GetMovedZones(ZoneTreeNode zone, TargetDto updatedTarget)
    {
        if (zone.Id != updatedTarget.Id) throw new ArgumentException("Computing moved nodes for a different target");

        return updatedTarget.Children
            .Select(childId => GetAllZones().Find(child => child.Id == childId))
            .Where(childZone => childZone != null && !zone.Children.Contains(child => child.Id == childZone.Id))
            .Select(childZone => (childZone, zone))
            .ToList();
    }
}
