using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Target.Services;

using Site = Lannetor.Component.Core.Site.Dto.SiteDto;
using Device = Lannetor.Component.Core.Device.Dto.DeviceDto;
using Destination = Lannetor.Component.Core.Destination.Dto.DestinationDto;

/// <summary>
/// Contract for the target cache that zone, device, destination and site lookups are served from.
/// </summary>
public interface ITargetService
{
    /// <summary>
    /// Fills the cache; the synchronous getters read only what this has loaded.
    /// </summary>
    Task InitializeAsync(CancellationToken ct);
    TargetDto GetTarget(string targetId);
    List<ZoneTreeNode> GetZones();
    List<ZoneTreeNode> GetZones(List<string> zoneIds);
    List<Destination> GetAllDestinations();
    Site GetSite();
    List<Device> GetAllDevices();
    Task<bool> EnableDisableTargetAsync(string targetId, bool enabled, CancellationToken ct);
    bool TargetEnabled(string targetId);
    /// <summary>
    /// Takes a zone target whose device membership has changed.
    /// </summary>
    void MoveDevices(TargetDto updatedZone);
    /// <summary>
    /// Tries to get target names for a list of target IDs in the server's 
    /// localized/culture-specific names, falling back to English if not found in target cache.
    /// </summary>
    bool TryGetTargetNamesInServerCultureOrDefault(List<string> targetIds, out List<string> targetNames);
    /// <summary>
    /// Empties the cached targets so a later InitializeAsync can load them afresh.
    /// </summary>
    void ClearCache();
}
