using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Map.Services;

public interface IMapService
{
    /// <summary>
    /// Retrieves the zone map layers from the acs zone tree and stores/updates them in aam
    /// </summary>
    Task SyncZoneMapFeaturesAsync(CancellationToken ct);

    /// <summary>
    /// New zones arrive as tree nodes, but removed zones arrive as ZoneDto because they may no
    /// longer be in the tree.
    /// </summary>
    Task AddMapZonesAsync(List<ZoneTreeNode> newZones, CancellationToken ct);
    Task<bool> RemoveMapZonesAsync(List<ZoneDto> removedZones, CancellationToken ct);
    Task<bool> UpdateMapZonesAsync(List<ZoneTreeNode> updatedZones, CancellationToken ct);
    Task SyncAnnouncementOptionsAsync(CancellationToken ct);
    /// <summary>
    /// Takes the root zone, so the free paging page is built from the whole zone tree.
    /// </summary>
    Task<bool> UpdateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct);
}
