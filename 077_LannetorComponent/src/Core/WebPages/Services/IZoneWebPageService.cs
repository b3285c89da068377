using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.WebPages.Services;

/// <summary>
/// Adds a webpage for each zone in the list (including root zone)
/// </summary>
public interface IZoneWebPageService
{
    /// <summary>
    /// Reconciles the published zone pages with the current zones.
    /// </summary>
    Task SyncZoneWebPagesAsync(CancellationToken ct);
    Task AddZoneWebPagesAsync(List<ZoneTreeNode> newZones, CancellationToken ct);
    Task<bool> RemoveZoneWebPagesAsync(List<ZoneDto> removedZones, CancellationToken ct);
    Task<bool> UpdateZoneWebPagesAsync(List<ZoneTreeNode> updatedZones, CancellationToken ct);
    Task SyncAnnouncementOptionsAsync(CancellationToken ct);
    /// <summary>
    /// Handles the free paging page separately, keyed by the root zone.
    /// </summary>
    Task<bool> UpdateFreePagingWebPageAsync(ZoneTreeNode rootZone, CancellationToken ct);
}
