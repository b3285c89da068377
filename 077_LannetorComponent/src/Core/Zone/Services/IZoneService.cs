/*
 * Zone tree contract: initialize from a root zone id and all targets, then query and change zones.
 * Remove and update calls return lists of zone nodes; AddZone's result may be null, so callers
 * must check it.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone.Services;

public interface IZoneService 
{
    void Initialize(string rootZoneId, List<TargetDto> allTargets);
    List<ZoneTreeNode> GetAllZones();
    bool TryGetZone(string zoneId, out ZoneTreeNode zone);
    List<ZoneTreeNode> GetZones(List<ZoneDto> zoneDtos);
    ZoneTreeNode? AddZone(TargetDto newZone, List<TargetDto> updatedTargets);
    List<ZoneTreeNode> RemoveZones(TargetDto removedTarget);
    List<ZoneTreeNode> UpdateZone(TargetDto updatedZone);
    List<ZoneTreeNode> Update(ZoneTreeNode zone);
    void ClearCache();
}
