/*
 * Applies a ZonesChangedMessage to the zone cache through IZoneService in three steps: add, then
 * remove, then update. Each step that succeeds publishes a ZonesAdded, ZonesRemoved or
 * ZonesUpdated message built from ZoneDto lists. The steps are chained with &&, so a failing step
 * skips the later ones. Any failed step or exception publishes a TargetCacheReinitMessage, which
 * asks for the whole target cache to be rebuilt instead of retrying the zone changes.
 */
using Lannetor.Component.Bus.Consumers.CacheConsumers.Extensions;
using Lannetor.Component.Bus.Messages.Targets.Extensions;
using Lannetor.Component.Bus.Messages.Targets.Zones;
using Lannetor.Component.Bus.Messages.Targets;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Targets
{
    public class ZoneCacheConsumer : IConsumer<ZonesChangedMessage>
    {
        private readonly IZoneService _zoneService;
        private readonly IBus _bus;
        private readonly ILogger<ZoneCacheConsumer> _logger;

        public ZoneCacheConsumer(IZoneService zoneService, IBus bus, ILogger<ZoneCacheConsumer> logger)
        {
            _zoneService = zoneService;
            _bus = bus;
            _logger = logger;
        }

        public async Task Consume(ConsumeContext<ZonesChangedMessage> context)
        {
            try
            {
                // The short-circuit order matters: added zones are inserted before removals and
                // updates run, and the updated list is also handed to AddZonesAsync. With no
                // added, removed or updated zones, each step returns true and nothing is
                // published.
                bool success = await AddZonesAsync(context.Message.AddedZones, context.Message.UpdatedZones, context.CancellationToken)
                    && await RemoveZonesAsync(context.Message.RemovedZones, context.CancellationToken)
                    && await UpdateZonesAsync(context.Message.UpdatedZones, context.CancellationToken);

                if (!success)
                {
                    _logger.LogWarning("Zone cache is out of sync with AAM — requesting target cache reinitialization.");
                    await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to add, remove, or update zones. Cache may be out of sync — requesting target cache reinitialization.");
                await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
            }
        }

        /// <summary>
        /// Attempts to add the added zones to the cache.
        /// </summary>
        private async Task<bool> AddZonesAsync(List<TargetDto> addedTargets, List<TargetDto> updatedTargets, CancellationToken ct)
        {
            if (addedTargets.IsEmpty()) { return true; }

            bool success = true;
            List<ZoneDto> allZonesBefore = new List<ZoneDto>();

            // Stops at the first zone that AddZone cannot place. Zones added before it stay in the
            // cache, but no ZonesAddedMessage is sent. Here, allZonesBefore collects only the
            // zones just added.
            foreach (TargetDto NewZone in addedTargets.ZoneTargets())
            {
                ZoneTreeNode? addedZone = _zoneService.AddZone(NewZone, updatedTargets);
                if (addedZone == null)
                {
                    _logger.LogWarning("Failed to add zone {NewZone} — zone cache is out of sync.", NewZone);
                    success = false;
                    break;
                }
                allZonesBefore.Add(addedZone.ToZoneDto());
            }

            if (success)
            {
                await _bus.Publish(new ZonesAddedMessage { AddedZones = allZonesBefore }, ct);
            }

            return success;
        }

        /// <summary>
        /// Attempts to remove the deleted zones from the cache.
        /// </summary>
        private async Task<bool> RemoveZonesAsync(List<TargetDto> removedZoneTargets, CancellationToken ct)
        {
            if (removedZoneTargets.IsEmpty()) { return true; }

            bool success = true;
            // The snapshot is taken before any removal, so the published message carries the full
            // zone list from both before and after this batch.
            List<ZoneDto> allZonesBefore = _zoneService.GetAllZones().ToZoneDto();
            List<ZoneDto> removedZones = new List<ZoneDto>();

            foreach (TargetDto removedZone in removedZoneTargets.ZoneTargets())
            {
                // An empty result means the zone was not in the cache. Unlike adding, the loop
                // keeps going, so the other zones are still removed, but the failure suppresses
                // the ZonesRemovedMessage.
                var removedZonesFromCache = _zoneService.RemoveZones(removedZone);
                if (removedZonesFromCache.IsEmpty())
                {
                    _logger.LogWarning("Failed to remove zone {RemovedZone} — it was not found in the cache. Zone cache is out of sync.", removedZone);
                    success = false;
                }
                removedZones.AddRange(removedZonesFromCache.ToZoneDto());
            }

            if (success)
            {
                List<ZoneDto> allZonesAfter = _zoneService.GetAllZones().ToZoneDto();
                await _bus.Publish(new ZonesRemovedMessage { BeforeUpdate = allZonesBefore, AfterUpdate = allZonesAfter, RemovedZones = removedZones }, ct);
            }

            return success;
        }

        /// <summary>
        /// Attempts to update the updates zones in the cache.
        /// </summary>
        private async Task<bool> UpdateZonesAsync(List<TargetDto> updatedZoneTargets, CancellationToken ct)
        {
            if (updatedZoneTargets.IsEmpty()) { return true; }

            bool success = true;
            // Snapshots taken before and after the loop are compared by SendZoneUpdateMessage,
            // rather than publishing the changed targets directly.
            List<ZoneDto> allZonesBefore = _zoneService.GetAllZones().ToZoneDto();

            foreach (TargetDto updatedZone in updatedZoneTargets.ZoneTargets())
            {
                // An empty result marks the zone as missing. The loop continues and the remaining
                // updates are applied, but no update message is sent.
                List<ZoneTreeNode> zones = _zoneService.UpdateZone(updatedZone);
                if (zones.IsEmpty())
                {
                    _logger.LogWarning("Failed to update zone {ZoneTarget} — zone cache is out of sync.", updatedZone);
                    success = false;
                }
            }

            if (success)
            {
                List<ZoneDto> allZonesAfter = _zoneService.GetAllZones().ToZoneDto();
                await SendZoneUpdateMessage(allZonesBefore, allZonesAfter, ct);
            }

            return success;
        }

        /// <summary>
        /// Sends a ZoneUpdated message that contains details about what zones have changed.
        /// </summary>
        private async Task SendZoneUpdateMessage(List<ZoneDto> allZonesBefore, List<ZoneDto> allZonesAfter, CancellationToken ct)
        {
            //This case happens when a zone is renamed
            List<ZoneDto> updatedZonesBefore = allZonesBefore.AreDifferent(allZonesAfter);
            // AreDifferent is called with the lists in both orders to get the before and after
            // side of the changed zones. Only the before side decides whether a message is
            // published.
            List<ZoneDto> updatedZonesAfter = allZonesAfter.AreDifferent(allZonesBefore);

            if (!updatedZonesBefore.IsEmpty())
            {
                await _bus.Publish(new ZonesUpdatedMessage()
                {
                    BeforeUpdate = updatedZonesBefore,
                    AfterUpdate = updatedZonesAfter
                }, ct);
            }
        }
    }
}
