/*
 * Serves site, zone, device and destination targets from four cache services, which are filled
 * from the AAM client's full target list. It also sends enable and disable changes back through
 * that client. InitializeAsync fetches the list, feeds the four services in dependency order, and
 * then announces on the bus that the target cache is ready. Reads such as GetTarget, TargetEnabled
 * and the name lookup go to those services. EnableDisableTargetAsync first confirms that the
 * target is cached and only then calls the client.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Bus.Consumers.CacheConsumers.Extensions;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.Destination;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Site.Services;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Core.Target.Client;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Exceptions;
using MassTransit;
using Microsoft.Extensions.Logging;
using System;

namespace Lannetor.Component.Core.Target.Services;

public class TargetService : ITargetService
{
    private readonly ITargetClient _client;
    private readonly ISiteService _siteService;
    private readonly IZoneService _zoneService;
    private readonly IDeviceService _deviceService;
    private readonly IDestinationService _destinationService;
    private readonly ILanguageService _languageService;
    private readonly ILogger<TargetService> _logger;
    /// <summary>
    /// Used only to announce that the caches are initialized.
    /// </summary>
    private readonly IBus _bus;

    public TargetService(ITargetClient client, ISiteService siteService, IZoneService zoneService,
        IDeviceService deviceService, IDestinationService destinationService, ILanguageService languageService,
        ILogger<TargetService> logger, IBus bus)
    {
        _client = client;
        _siteService = siteService;
        _zoneService = zoneService;
        _deviceService = deviceService;
        _destinationService = destinationService;
        _languageService = languageService;
        _logger = logger;
        _bus = bus;
    }

    /// <summary>
    ///     Fetches all targets and initializes the caches.
    /// </summary>
    public async Task InitializeAsync(CancellationToken ct)
    {
        // If fetching fails, the exception propagates before any cache is touched and nothing is
        // published.
        var targets = await _client.GetAllTargetsAsync(ct);
        _logger.LogDebug($"Fetched targets from AAM Pro: {targets}");

        // Order matters: zones need the root zone id from the site, devices need the zones, and
        // destinations need both zones and devices, so each step reads what the step before
        // filled.
        _siteService.Initialize(targets);
        _zoneService.Initialize(_siteService.GetRootZoneId(), targets);
        _deviceService.Initialize(targets.DeviceTargets(), targets.ZoneTargets(), GetZones());
        _destinationService.Initialize(targets.DestinationTargets(), _zoneService.GetAllZones(),
            _deviceService.GetAllDevices());

        // Published only after all four services are initialized.
        await _bus.Publish(new CacheInitializedMessage { Type = CacheType.Target }, ct);
    }

    /// <summary>
    ///     Gets the <see cref="TargetDto" /> from the cache.
    /// </summary>
    /// <returns>Null if id not found in cache. Otherwise target gotten from cache.</returns>
    public TargetDto GetTarget(string targetId)
    {
        // The type is the text before the first underscore, so dev_12 gives dev. An id with no
        // underscore is taken whole, so anything but exactly dev, zon or sit reaches the default
        // branch.
        var entityType = targetId.Split('_').First();
        switch (entityType)
        {
            case "dev":
                _deviceService.TryGetDevice(targetId, out var device);
                if (device == null)
                    return null;

                return new TargetDto
                {
                    Id = device.Id,
                    NiceName = device.NiceName,
                    Type = "device",
                    Enabled = device.Enabled,
                    Children = new List<string>(),
                    Status = nameof(TargetDto.Status).ToLower()
                };
            case "zon":
                _zoneService.TryGetZone(targetId, out var zone);
                // A zon id may name a zone or a physical destination, so both are queried; if both
                // hold it, the zone is returned.
                _destinationService.TryGetDestination(targetId, out var physicalDestination);
                if (zone == null && physicalDestination == null)
                    return null;

                if (zone != null)
                    return new TargetDto
                    {
                        Id = zone.Id,
                        NiceName = zone.NiceName,
                        Type = "physicalZone",
                        Enabled = zone.Enabled,
                        Children = zone.Children.Select(child => child.Id).ToList()
                    };

                var destinationTarget = new TargetDto
                {
                    Id = physicalDestination.Id,
                    NiceName = physicalDestination.NiceName,
                    Type = "destination",
                    Enabled = physicalDestination.Enabled
                };
                // Children list device ids first, then zone ids: devices dev_1 and dev_2 with zone
                // zon_4 give dev_1, dev_2, zon_4.
                destinationTarget.Children = new List<string>();
                destinationTarget.Children.AddRange(physicalDestination.Devices.Select(d => d.Id));
                destinationTarget.Children.AddRange(physicalDestination.Zones.Select(z => z.Id));
                return destinationTarget;
            case "sit":
                // Only one site is held, so the rest of the id is not compared and any sit id
                // returns that site.
                var site = _siteService.GetSite();
                if (site == null)
                    return null;

                return new TargetDto
                {
                    Id = site.Id,
                    NiceName = site.NiceName,
                    Type = "site",
                    Enabled = site.Enabled,
                    Children = new List<string> { site.Child }
                };
            default:
                // Unknown prefixes throw instead of returning null, unlike missing ids of a known
                // type.
                throw new TargetException($"Could not map target id {targetId} to a target type.");
        }
    }

    /// <summary>
    ///     Gets all destinations from cache.
    /// </summary>
    public List<DestinationDto> GetAllDestinations()
    {
        return _destinationService.GetAllDestinations();
    }

    /// <summary>
    ///     Gets all zones from cache.
    /// </summary>
    public List<ZoneTreeNode> GetZones()
    {
        return _zoneService.GetAllZones();
    }

    public List<ZoneTreeNode> GetZones(List<string> zoneIds)
    {
        // Keeps cache order; ids with no cached zone are skipped, and repeated ids add no zone
        // twice.
        return GetZones().Where(zone => zoneIds.Contains(zone.Id)).ToList();
    }

    /// <summary>
    ///     Gets all the devices from cache.
    /// </summary>
    public List<DeviceDto> GetAllDevices()
    {
        return _deviceService.GetAllDevices();
    }

    public SiteDto GetSite()
    {
        return _siteService.GetSite();
    }

    /// <summary>
    ///     If the target exists, it will enable/disable it, if not it will log a warning and return false.
    /// </summary>
    /// <returns>True if the update was successful, otherwise false.</returns>
    public async Task<bool> EnableDisableTargetAsync(string targetId, bool enabled, CancellationToken ct)
    {
        // Existence is checked against the cached lists, so a target not yet cached is never sent
        // to the client.
        if (TargetExists(targetId))
        {
            // Client exceptions are not caught here and reach the caller.
            var updateSuccess = await _client.UpdateTargetAsync(targetId, enabled, ct);
            return updateSuccess;
        }

        _logger.LogWarning("Target {EnabledDisableNotFoundId} does not exist and could not be modified", targetId);

        return false;
    }

    /// <summary>
    ///     Attempts to get device, zone, destination or site from cache.
    /// </summary>
    /// <exception cref="TargetCacheException">Target id does not exist in any cache.</exception>
    /// <returns>The enabled state of the target.</returns>
    public bool TargetEnabled(string targetId)
    {
        // Lookup order is zone, device, destination, then site; the first service holding the id
        // decides.
        if (_zoneService.TryGetZone(targetId, out var zone))
            return zone.Enabled;

        if (_deviceService.TryGetDevice(targetId, out var device))
            return device.Enabled;

        if (_destinationService.TryGetDestination(targetId, out var physicalDestination))
            return physicalDestination.Enabled;

        // The site is matched by prefix alone, as in GetTarget, and only after the other three
        // missed.
        if (targetId.StartsWith("sit"))
        {
            var site = _siteService.GetSite();
            if (site != null)
                return site.Enabled;
        }

        throw new TargetCacheException("Failed to find enable state of target " + targetId);
    }

    /// <summary>
    ///     Moves the devices that were added to a ZonesUpdate.
    /// </summary>
    public void MoveDevices(TargetDto updatedZoneTarget)
    {
        // The zone must already be cached; otherwise no device is moved and only a warning is
        // logged.
        var zoneParent = GetZones().Find(zone => zone.Id == updatedZoneTarget.Id);
        if (zoneParent == null)
        {
            _logger.LogWarning("Failed to find updated zone {UpdatedZoneId}", updatedZoneTarget.Id);
            return;
        }

        _deviceService.UpdateParent(updatedZoneTarget, zoneParent);
    }

    public bool TryGetTargetNamesInServerCultureOrDefault(List<string> targetIds, out List<string> targetNames)
    {
        // The site appears as the localized AllTargets string in the server language, not under
        // its own name. If no site is held, its Id is null and no id matches.
        var siteName = targetIds.Any(id => id.Equals(GetSite()?.Id))
            ? LocalizationUtils.GetStringInServerCultureOrDefault("AllTargets", _languageService.GetLanguageCode())
            : null;
        var destinationNames = GetAllDestinations()
            .Where(destination => targetIds.Contains(destination.Id)).Select(destination => destination.NiceName)
            .ToList();
        // Zone zon_1 is shown as the localized AllZones string instead of its own name.
        var zoneNames = GetZones().Where(zone => targetIds.Contains(zone.Id))
            .Select(zone => zone.Id == "zon_1"
                ? LocalizationUtils.GetStringInServerCultureOrDefault("AllZones",
                    _languageService.GetLanguageCode())
                : zone.NiceName).ToList();
        var deviceNames = GetAllDevices().Where(device => targetIds.Contains(device.Id))
            .Select(device => device.NiceName).ToList();

        // Union drops repeated names, so a destination and a zone both named Hall give one Hall.
        // The site name is appended afterwards and is not deduplicated.
        targetNames = destinationNames.Union(zoneNames).Union(deviceNames).ToList();
        if (siteName != null)
            targetNames.Add(siteName);

        // False when no id matched; targetNames is then an empty list, not null.
        return !targetNames.IsEmpty();
    }

    /// <summary>
    ///     Clears the site, zone, device and destination caches.
    /// </summary>
    public void ClearCache()
    {
        // Clearing publishes no bus message, unlike initialization.
        _siteService.ClearCache();
        _zoneService.ClearCache();
        _deviceService.ClearCache();
        _destinationService.ClearCache();
    }

    /// <summary>
    ///     Removes the zones and all of their children.
    /// </summary>
    /// <returns>The removed zones.</returns>
    public List<ZoneTreeNode> RemoveZones(TargetDto target)
    {
        // Zones are removed first, and devices are then unassigned from exactly the zones that
        // removal returned.
        var removedZones = _zoneService.RemoveZones(target);
        _deviceService.UnassignDevices(removedZones);

        return removedZones;
    }

    private bool TargetExists(string targetId)
    {
        // Covers the same four kinds as TargetEnabled, but matches the site by exact id rather
        // than by prefix.
        if (GetZones().Contains(zone => zone.Id == targetId))
            return true;
        if (GetAllDevices().Contains(device => device.Id == targetId))
            return true;
        if (GetAllDestinations().Contains(destination => destination.Id == targetId))
            return true;
        if (GetSite()?.Id == targetId)
            return true;
        return false;
    }
}
