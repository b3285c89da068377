using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone.Cache;

/// <summary>
/// Tree of zones built from targets, with the root zone as its top.
/// </summary>
public interface IZoneCache
{
    /// <summary>
    /// Replaces the tree with one rooted at the given target.
    /// </summary>
    void Initialize(TargetDto rootZoneTarget, List<TargetDto> allTargets);
    List<ZoneTreeNode> GetAllZones();
    /// <summary>
    /// Returns false when the id is not in the cache.
    /// </summary>
    bool TryGetZone(string id, out ZoneTreeNode zone);
    /// <summary>
    /// Will add new zone to zone cache.
    /// Chain needs to be called after this if the new zone modifies any other zone.
    /// </summary>
    ZoneTreeNode Add(TargetDto zoneTarget, string parentId);

    /// <summary>
    /// Will overwrite zone in cache.
    /// Chain needs to be called after this if the updated zone modifies any other zone.
    /// </summary>
    ZoneTreeNode Update(TargetDto zoneTarget);
    ZoneTreeNode Update(ZoneTreeNode zone);
    /// <summary>
    /// Returns false when no zone with that id exists.
    /// </summary>
    bool Remove(string zoneId);
    void Clear();
}
