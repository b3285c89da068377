/*
 * Keeps zone web pages in step with zone and cache events from MassTransit. Each Consume overload
 * maps one message type to a call on IZoneWebPageService, and most of them use IZoneService to
 * look up current zone data first. Cache-state messages start a full sync only once the Target and
 * AudioFile caches are initialized. Add, remove, update and status messages touch just the
 * affected zones. Every handler catches its own exceptions, sends them to telemetry and logs them,
 * so none is rethrown to the bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Core.Zone.Messages;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.WebPages.Consumers
{
    public class ZoneWebPageConsumer : IConsumer<CacheStateChangedMessage>,
        IConsumer<Bus.Messages.Targets.Zones.ZonesAddedMessage>,
        IConsumer<Bus.Messages.Targets.Zones.ZonesUpdatedMessage>,
        IConsumer<Bus.Messages.Targets.Zones.ZonesRemovedMessage>,
        IConsumer<Zone.Messages.ZoneStatusChangedMessage>
    {
        /// <summary>
        /// These services are injected through the constructor, and none is reassigned after
        /// construction.
        /// </summary>
        private IZoneWebPageService _zoneWebPageService;
        private IZoneService _zoneService;
        private ITelemetryService _telemetryService;
        private ILogger<ZoneWebPageConsumer> _logger;

        public ZoneWebPageConsumer(IZoneWebPageService zoneWebPageService, IZoneService zoneService, ITelemetryService telemetryService, ILogger<ZoneWebPageConsumer> logger)
        {
            _zoneWebPageService = zoneWebPageService;
            _zoneService = zoneService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <summary>
        /// Consumer triggered when a cache state changed message is recieved.
        /// Consumes the message for the Audio File and Target caches as this is the data which is used by the Zone web pager.
        /// </summary>
        public async Task Consume(ConsumeContext<CacheStateChangedMessage> context)
        {
            try
            {
            CacheType[] relevantTypes = [
                CacheType.Target,
                CacheType.AudioFile
            ];

            // Messages about other caches are ignored, so a change to an unrelated cache never
            // starts a sync.
            if (relevantTypes.Contains(context.Message.ChangedCache))
            {
                // Syncs only when every Target and AudioFile entry in CachesInitialized is true.
                // Example: ChangedCache Target with {Target: true, AudioFile: false} does nothing,
                // and the later AudioFile message with both true starts the sync. If neither key
                // is present, All on an empty sequence returns true and the sync still runs.
                if (context.Message.CachesInitialized
                    .Where(cache => relevantTypes.Contains(cache.Key))
                    .All(cache => cache.Value))
                {
                    await _zoneWebPageService.SyncZoneWebPagesAsync(context.CancellationToken);
                }
            }
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex);
                // Formats each cache entry as Key: Value for the log, e.g. "Target: True,
                // AudioFile: False".
                string changedCaches = string.Join(", ", context.Message.CachesInitialized.Select(kvp => $"{kvp.Key}: {kvp.Value}"));
                _logger.LogError(ex, "Failed to sync zone web pages when the cache state changed. Newly changed cache: {CacheState}, All changed caches: [{ChangedCaches}]", context.Message.ChangedCache, changedCaches);
            }
        }

        /// <summary>
        /// Consumer that is triggered when new zones are added. 
        /// Syncs the zone web pages for the added zones.
        /// </summary>
        public async Task Consume(ConsumeContext<Bus.Messages.Targets.Zones.ZonesAddedMessage> context)
        {
            try
            {
                // Resolves the added zones through the zone service into ZoneTreeNode objects
                // before passing them to AddZoneWebPagesAsync.
                List<Core.Zone.Dto.ZoneTreeNode> zoneDtos = _zoneService.GetZones(context.Message.AddedZones);
                await _zoneWebPageService.AddZoneWebPagesAsync(zoneDtos, context.CancellationToken);
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex);
                _logger.LogError(ex, "Failed to handle added zones {AddedZones}", context.Message.AddedZones);
            }
        }

        /// <summary>
        /// Consumer that is triggered when zones are removed.
        /// Removes the zone web pages for the removed zones.
        /// </summary>
        public async Task Consume(ConsumeContext<Bus.Messages.Targets.Zones.ZonesRemovedMessage> context)
        {
            try
            {
                var removedZoneDtos = context.Message.RemovedZones;

                // An empty RemovedZones list skips both the removal call and the error log.
                bool areRemovedZonesProvided = removedZoneDtos.Count > 0;
                // The && short-circuits, so RemoveZoneWebPagesAsync runs only for a non-empty
                // list. Its false result is the failure signal here, not an exception.
                bool wasRemovedZonesRemovedFromMap = areRemovedZonesProvided && await _zoneWebPageService.RemoveZoneWebPagesAsync(removedZoneDtos, context.CancellationToken);

                // A false result is only logged as an error and is not retried in this handler.
                if (areRemovedZonesProvided && !wasRemovedZonesRemovedFromMap)
                {
                    _logger.LogError("Failed to remove targets from Map Service, {RemovedTargets}. This will cause mismatch between internal state and state in ACS client, will re-sync after restarting component.", removedZoneDtos);
                }
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex);
                _logger.LogError(ex, "Failed to handle removed zones {RemovedZones}", context.Message.RemovedZones);
            }
        }


        /// <summary>
        /// Consumer that is triggered when zones are updated, such as when a zone is enabled or disabled.
        /// </summary>
        /// <param name="context">The message containing the updated zones</param>

        public async Task Consume(ConsumeContext<Zone.Messages.ZoneStatusChangedMessage> context)
        {
            try
            {
                var zones = _zoneService.GetZones(context.Message.Zones);

                // An empty lookup result skips the page update, and a false result only produces a
                // warning.
                if (zones.Count > 0)
                {
                    var wasUpdated = await _zoneWebPageService.UpdateZoneWebPagesAsync(zones, context.CancellationToken);
                    if (!wasUpdated)
                    {
                        _logger.LogWarning("Failed to update map zones after zone status changes");
                    }
                }
                // If the zone with no Parent is among the resolved zones, its free-paging page is
                // also updated. This runs even when the update above returned false, and Find
                // returns null on an empty list.
                var opipZone = zones.Find(z => z.Parent == null);

                if (opipZone != null)
                {
                    await _zoneWebPageService.UpdateFreePagingWebPageAsync(opipZone, context.CancellationToken);
                }
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex);
                _logger.LogError(ex, "Failed to update map zones after zone status changes");
            }
        }

        public async Task Consume(ConsumeContext<Bus.Messages.Targets.Zones.ZonesUpdatedMessage> context)
        {
            try
            {
                // Re-reads all zones from the zone service and keeps those whose Id appears in
                // AfterUpdate, so pages are built from service state rather than the message
                // payload. Zones that are in the message but unknown to the service drop out.
                var zones = _zoneService.GetAllZones().Where(zone => context.Message.AfterUpdate.Contains(z => z.Id == zone.Id)).ToList();

                if (zones.Count > 0)
                {
                    var wasUpdated = await _zoneWebPageService.UpdateZoneWebPagesAsync(zones, context.CancellationToken);
                    if (!wasUpdated)
                    {
                        _logger.LogWarning("Failed to update map zones after zone changes");
                    }
                }
                // Only the zone with Id "zon_1" drives the free-paging page here, whereas the
                // status handler picks the zone with no Parent.
                var opipZone = zones.Find(z => z.Id == "zon_1");

                if (opipZone != null)
                {
                    await _zoneWebPageService.UpdateFreePagingWebPageAsync(opipZone, context.CancellationToken);
                }
            }
            catch (Exception ex)
            {
                _telemetryService.SendException(TelemetryCategory.Exception, ex);
                _logger.LogError(ex, "Failed to handle updated zones {ZonesBefore}, {ZonesAfter}", context.Message.BeforeUpdate, context.Message.AfterUpdate);
            }
        }


    }
}
