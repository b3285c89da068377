/*
 * Keeps the map service in step with zone changes by consuming four bus messages: added, removed,
 * updated and status-changed zones. The added, updated and status handlers re-read zones from the
 * zone service in tree form before passing them on; the removal handler forwards the message's
 * list directly. Updates and status changes may also refresh the free-paging web page from one
 * selected zone. Every handler catches all exceptions, logs them and reports them to telemetry, so
 * Consume completes normally and the bus treats the message as handled.
 */
using Lannetor.Component.Core.Map.Services;
using Lannetor.Component.Core.Zone.Messages;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Bus.Messages.Targets.Zones;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Map.Consumers;

public class MapServiceConsumer(IMapService mapService, IZoneService zoneService, ITelemetryService telemetryService, ILogger<MapServiceConsumer> logger)
    : IConsumer<ZonesAddedMessage>, IConsumer<ZonesUpdatedMessage>, IConsumer<ZonesRemovedMessage>, IConsumer<ZoneStatusChangedMessage>
{
    private IMapService _mapService = mapService;
    private IZoneService _zoneService = zoneService;
    private ITelemetryService _telemetryService = telemetryService;
    private ILogger<MapServiceConsumer> _logger = logger;

    public async Task Consume(ConsumeContext<ZonesAddedMessage> context)
    {
        try
        {
            // Must get zone structure after new zone has been added
            var affectedZones = _zoneService.GetZones(context.Message.AddedZones);
            // Passes the freshly read zones with the message's cancellation token. Unlike the
            // other handlers, it has no empty-list check.
            await _mapService.AddMapZonesAsync(affectedZones, context.CancellationToken);
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.InternalAPI, e);
            _logger.LogError(e, "Failed to handle added zones {AddedZones}", context.Message.AddedZones);
        }
    }

    public async Task Consume(ConsumeContext<ZonesRemovedMessage> context)
    {
        try
        {
            var removedZoneDtos = context.Message.RemovedZones;
            // The Count check short-circuits, so an empty removal list never calls the map
            // service. A false result is only logged and not retried.
            if (removedZoneDtos.Count > 0 && !await _mapService.RemoveMapZonesAsync(removedZoneDtos, context.CancellationToken))
            {
                _logger.LogError("Failed to remove targets from Map Service, {RemovedTargets}. This will cause mismatch between internal state and state in ACS client, will re-sync after restarting component.", removedZoneDtos);
            }
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.InternalAPI, e);
            _logger.LogError(e, "Failed to handle removed zones {RemovedZones}", context.Message.RemovedZones);
        }
    }

    public async Task Consume(ConsumeContext<ZoneStatusChangedMessage> context)
    {
        try
        {
            var affectedZones = _zoneService.GetZones(context.Message.Zones);

            if (affectedZones.Count > 0 && !await _mapService.UpdateMapZonesAsync(affectedZones, context.CancellationToken))
            {
                _logger.LogWarning("Failed to update map zones after zone status changes");
            }

            // Picks the first affected zone without a parent, a root of the zone tree, as the zone
            // whose free-paging page is refreshed, so there is at most one refresh per message.
            var freepageZone = affectedZones.Find(z => z.Parent is null);
            if (freepageZone is not null)
            {
                await _mapService.UpdateFreePagingWebPageAsync(freepageZone, context.CancellationToken);
            }
        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.InternalAPI, e);
            _logger.LogError(e, "Failed to update map zones after zone status changes");
        }
    }

    public async Task Consume(ConsumeContext<ZonesUpdatedMessage> context)
    {
        try
        {
            // zones after update
            var zonesAfterUpdate = context.Message.AfterUpdate;

            // get the updated zones in tree structured format
            var affectedZones = _zoneService.GetAllZones().Where(zone =>
                zonesAfterUpdate.Contains(z => z.Id == zone.Id)).ToList();

            // Zones are matched to the message's AfterUpdate entries by Id, so an ID the zone
            // service no longer returns is left out of this update.
            if (affectedZones.Count > 0 && !await _mapService.UpdateMapZonesAsync(affectedZones, context.CancellationToken))
            {
                _logger.LogWarning("Failed to update map zones after zone changes");
            }

            // Here the free-paging zone is picked by the literal ID "zon_1", whereas the status
            // handler picks the parentless zone.
            var freepageZone = affectedZones.Find(z => z.Id == "zon_1");
            if (freepageZone is not null)
            {
                await _mapService.UpdateFreePagingWebPageAsync(freepageZone, context.CancellationToken);
            }

        }
        catch (Exception e)
        {
            _telemetryService.SendException(TelemetryCategory.InternalAPI, e);
            _logger.LogError(e, "Failed to handle updated zones {ZonesBefore}, {ZonesAfter}", context.Message.BeforeUpdate, context.Message.AfterUpdate);
        }
    }
}
