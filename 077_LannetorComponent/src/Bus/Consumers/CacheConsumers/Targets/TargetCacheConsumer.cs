/*
 * Keeps the target cache in step with AAM. Connection messages initialize or clear the cache.
 * Target change messages are sorted by target type into site, destination, zone and device
 * messages, which are published on the bus, after which ACS actions and triggers are resynced.
 * When handling a change fails, the cache is rebuilt from AAM through TryReinitializeCacheAsync,
 * which a reinit request message also reaches. A one-slot semaphore makes a reinit that arrives
 * while another is running on the same instance skip instead of wait.
 */
using Lannetor.Component.Bus.Messages.Targets.Destinations;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Bus.Messages.Targets.Sites;
using Lannetor.Component.Bus.Messages.Targets.Zones;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Exceptions;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.WebSockets.Consumers.Dto;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Bus.Messages.Targets;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Targets
{
    public class TargetCacheConsumer : IConsumer<AamConnectionMessage>, IConsumer<TargetChangeMessage>, IConsumer<TargetCacheReinitMessage>
    {
        private ITargetService _targetService;
        private IAcsActionService _acsActionService;
        private IAcsTriggersService _acsTriggersService;
        private readonly IBus _bus;
        private ITelemetryService _telemetryService;
        private ILogger<TargetCacheConsumer> _logger;
        /// <summary>
        /// Created with one free slot and a maximum of one, so it works as a non-blocking lock
        /// around cache reinitialization. It belongs to this consumer instance and only coordinates
        /// calls that share this object.
        /// </summary>
        private readonly SemaphoreSlim ReinitSemaphore;

        public TargetCacheConsumer(
            ITargetService targetService,
            IAcsActionService acsActionService,
            IAcsTriggersService acsTriggersService,
            IBus bus,
            ITelemetryService telemetryService,
            ILogger<TargetCacheConsumer> logger)
        {
            _targetService = targetService;
            _acsActionService = acsActionService;
            _acsTriggersService = acsTriggersService;
            _bus = bus;
            _telemetryService = telemetryService;
            _logger = logger;
            ReinitSemaphore = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Initializes the target cache when AAM connects and clears it when AAM disconnects.
        /// </summary>
        public async Task Consume(ConsumeContext<AamConnectionMessage> context)
        {
            // Statuses other than Connected and Disconnected leave the cache untouched. Exceptions
            // from InitializeAsync are not caught here and leave Consume.
            if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
            {
                await _targetService.InitializeAsync(context.CancellationToken);
            }

            if (context.Message.ConnectionStatus == AamConnectionStatus.Disconnected)
            {
                _targetService.ClearCache();
                _logger.LogDebug("Cleared all targets from the cache after AAM was disconnected.");
            }
        }

        /// <summary>
        /// This consumer subscribes to the websocket service to listen for messages that indicate
        /// the target cache is out of sync with AAM and needs to be reinitialized.
        /// </summary>
        public Task Consume(ConsumeContext<TargetCacheReinitMessage> context)
            => TryReinitializeCacheAsync(context.CancellationToken);

        /// <summary>
        /// This consumer subscribes to the websocket service to listen for messages about targets being added, updated, or removed in LanneTor.
        /// </summary>
        public async Task Consume(ConsumeContext<TargetChangeMessage> context)
        {
            try
            {
                TargetChangeMessage targetChanges = context.Message;

                // A message with no added, updated or removed targets is only logged. Nothing is
                // published, and actions and triggers are not resynced.
                if (targetChanges.AddedTargets.IsEmpty()
                    && targetChanges.UpdatedTargets.IsEmpty()
                    && targetChanges.RemovedTargets.IsEmpty())
                {
                    _logger.LogWarning("TargetChangeMessage was sent on the bus without containing any changes.");
                    return;
                }
                // Actions and triggers are synced only after the per-kind messages have been
                // published. If publishing or either sync throws, the catch rebuilds the whole
                // cache.
                await HandleTargetChanges(targetChanges, context.CancellationToken);
                await _acsActionService.SyncActionsAsync(context.CancellationToken);
                await _acsTriggersService.SyncTriggersAsync(context.CancellationToken);
            }
            catch (Exception e)
            {
                _telemetryService.SendException(TelemetryCategory.Real_Time_Application_Communication, e);
                _logger.LogWarning(e, "Failed to update targets. Cache is out of sync with AAM — reinitializing.");
                // The reinit is awaited inside the catch, so handling this message finishes only
                // after the rebuild completes, or after it is skipped because another rebuild
                // holds the semaphore.
                await TryReinitializeCacheAsync(context.CancellationToken);
            }
        }

        /// <summary>
        /// Sorts every target in the three lists into four message objects by its Type string,
        /// which must match exactly. Publishing happens only after all three loops, so a single
        /// target with an unknown type throws before anything is published, and the caller then
        /// reinitializes the cache. Sites can only be updated; an added or removed site is logged
        /// and dropped.
        /// </summary>
        private async Task HandleTargetChanges(TargetChangeMessage targetChanges, CancellationToken ct)
        {
            DestinationsChangedMessage destinations = new DestinationsChangedMessage();
            ZonesChangedMessage zones = new ZonesChangedMessage();
            DevicesChangedMessage devices = new DevicesChangedMessage();
            SitesChangedMessage sites = new SitesChangedMessage();

            // For example, an added "physicalZone" and an added "device" land in zones.AddedZones
            // and devices.AddedDevices, giving two publishes below.
            targetChanges.AddedTargets.ForEach(target =>
            {
                switch(target.Type)
                {
                    case "physicalZone":
                        zones.AddedZones.Add(target);
                        break;

                    case "destination":
                        destinations.AddedDestinations.Add(target);
                        break;

                    case "device":
                        devices.AddedDevices.Add(target);
                        break;

                    case "site":
                        _logger.LogWarning("A new site can't be added to the system. There cannot exist multiple sites.");
                        break;

                    default:
                        throw new TargetCacheException("Unknown type detected when parsing added targets.");
                }
            });

            targetChanges.UpdatedTargets.ForEach(target =>
            {
                switch (target.Type)
                {
                    case "physicalZone":
                        zones.UpdatedZones.Add(target);
                        //    Device updates are added because if a device has a parent zone which is updated, it needs to be updated as well in the cache
                        //    This sends both the device with its parent zone and the actual zone, doubling the amount of payload in the message.
                        devices.UpdatedZones.Add(target);
                        break;

                    case "destination":
                        destinations.UpdatedDestinations.Add(target);
                        break;

                    case "device":
                        devices.UpdatedDevices.Add(target);
                        break;

                    case "site":
                        sites.UpdatedSites.Add(target);
                        break;

                    default:
                        throw new TargetCacheException("Unknown type detected when parsing updated targets.");
                }
            });

            targetChanges.RemovedTargets.ForEach(target =>
            {
                switch(target.Type)
                {
                    case "physicalZone":
                        zones.RemovedZones.Add(target);
                        break;

                    case "destination":
                        destinations.RemovedDestinations.Add(target);
                        break;

                    case "device":
                        devices.RemovedDevices.Add(target);
                        break;

                    case "site":
                        _logger.LogWarning("The site can't be removed from the system.");
                        break;

                    default:
                        throw new TargetCacheException($"Unknown type {target.Type} detected when parsing removed targets.");
                }
            });

            // Only non-empty messages are published, and the four publishes run concurrently, so
            // no order between them is enforced here. Awaiting WhenAll rethrows a failed publish,
            // which sends the caller into its reinit path.
            await Task.WhenAll([
                !sites.IsEmpty() ? _bus.Publish(sites, ct) : Task.CompletedTask,
                !destinations.IsEmpty() ? _bus.Publish(destinations, ct) : Task.CompletedTask,
                !zones.IsEmpty() ? _bus.Publish(zones, ct) : Task.CompletedTask,
                !devices.IsEmpty() ? _bus.Publish(devices, ct) : Task.CompletedTask
            ]);
        }

        /// <summary>
        /// Attempts to reinitialize the target cache, skipping if a reinit is already in progress.
        /// </summary>
        private async Task TryReinitializeCacheAsync(CancellationToken ct)
        {
            // A zero timeout makes the wait return false at once when a reinit already holds the
            // slot, so concurrent requests are dropped rather than queued. If ct is already
            // cancelled, this call throws before the try, so nothing is acquired or released.
            bool acquired = await ReinitSemaphore.WaitAsync(0, ct);
            if (!acquired)
            {
                _logger.LogDebug("Target cache reinitialization already in progress — skipping concurrent request.");
                return;
            }

            try
            {
                // Failures are reported and logged but not rethrown, so callers cannot tell a
                // failed reinit from a successful one.
                await _targetService.InitializeAsync(ct);
            }
            catch (Exception e)
            {
                _telemetryService.SendException(TelemetryCategory.Real_Time_Application_Communication, e);
                _logger.LogError(e, "Failed to reinitialize target cache after detecting it was out of sync.");
            }
            finally
            {
                // Releasing in finally frees the slot even after a failed initialization, so a
                // later request can try again.
                ReinitSemaphore.Release();
            }
        }
    }
}
