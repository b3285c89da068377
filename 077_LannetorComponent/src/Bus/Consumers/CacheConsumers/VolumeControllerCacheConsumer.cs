/*
 * Loads or clears the volume controller cache on connection changes, and applies added, removed
 * and updated controller messages one controller at a time. When a controller cannot be applied,
 * or any exception occurs, the batch is abandoned and the whole cache is rebuilt through
 * InitializeAsync. A per-instance semaphore lets only one rebuild run at a time. After a complete
 * batch, the action service's volume controller actions and then the triggers are synced. Update
 * batches also snapshot the controllers before and after the edits, and publish a
 * VolumeControllersUpdatedMessage with the differing entries before that sync runs.
 */
using Lannetor.Component.Bus.Messages.Targets.Extensions;
using Lannetor.Component.Bus.Messages.VolumeControllers;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers;

/// <summary>
/// MassTransit sends each message to the Consume overload whose ConsumeContext type matches it.
/// </summary>
public class VolumeControllerCacheConsumer : IConsumer<AamConnectionMessage>,
                                             IConsumer<AddedVolumeControllersMessage>,
                                             IConsumer<RemovedVolumeControllersMessage>,
                                             IConsumer<UpdatedVolumeControllersMessage>
{
    private readonly IVolumeControllersService _volumeControllersService;
    private readonly IAcsActionService _acsActionService;
    private readonly IAcsTriggersService _acsTriggersService;
    private readonly IBus _bus;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<VolumeControllerCacheConsumer> _logger;

    /// <summary>
    /// Guards against concurrent cache reinitializations. Only one reload may run at a time.
    /// </summary>
    private readonly SemaphoreSlim _reinitSemaphore;

    public VolumeControllerCacheConsumer(
        IVolumeControllersService volumeControllersService,
        IAcsActionService acsActionService,
        IAcsTriggersService acsTriggersService,
        IBus bus,
        ITelemetryService telemetryService,
        ILogger<VolumeControllerCacheConsumer> logger)
    {
        _volumeControllersService = volumeControllersService;
        _acsActionService = acsActionService;
        _acsTriggersService = acsTriggersService;
        _bus = bus;
        _telemetryService = telemetryService;
        _logger = logger;
        // Initial and maximum count of 1 make this a single-slot lock; every successful wait in
        // TryReinitializeCacheAsync is paired with one Release.
        _reinitSemaphore = new SemaphoreSlim(1, 1);
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        // Statuses other than Connected and Disconnected leave the cache untouched. An
        // InitializeAsync failure here is not caught and reaches MassTransit.
        if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
        {
            await _volumeControllersService.InitializeAsync(context.CancellationToken);
        }

        if (context.Message.ConnectionStatus == AamConnectionStatus.Disconnected)
        {
            _volumeControllersService.ClearCache();
            _logger.LogDebug("Cleared all volume controllers from the cache after AAM was disconnected.");
        }
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<AddedVolumeControllersMessage> context)
    {
        try
        {
            // An empty batch returns without syncing or rebuilding.
            if (context.Message.VolumeControllers.IsEmpty())
            {
                return;
            }

            foreach (var audioFile in context.Message.VolumeControllers)
            {
                var added = _volumeControllersService.AddVolumeController(audioFile);

                // False means the controller was already cached. Earlier controllers stay added,
                // the rest of the batch is not tried, and the sync is skipped because the rebuild
                // replaces the whole cache.
                if (!added)
                {
                    _logger.LogWarning(
                        "Failed to add volume controller {VolumeController} because it already exists in the cache. " +
                        "Cache is out of sync — reinitializing.", audioFile);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            // Add and remove batches only sync; no VolumeControllersUpdatedMessage is published
            // for them.
            await SyncWithVolumeControllerConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle adding volume controllers. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<RemovedVolumeControllersMessage> context)
    {
        try
        {
            if (context.Message.VolumeControllers.IsEmpty())
            {
                return;
            }

            foreach (var volumeController in context.Message.VolumeControllers)
            {
                _logger.LogInformation("Removing volume controller {VolumeControllerId}", volumeController.Id);
                var removed = _volumeControllersService.RemoveVolumeController(volumeController);

                // False means the controller was not in the cache. The remaining controllers in
                // the batch are dropped, and the rebuild reloads the full set instead.
                if (!removed)
                {
                    _logger.LogWarning(
                        "Failed to remove volume controller {VolumeController} because it was not found in the cache. " +
                        "Cache is out of sync — reinitializing.", volumeController);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            await SyncWithVolumeControllerConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle removing volume controllers. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    public async Task Consume(ConsumeContext<UpdatedVolumeControllersMessage> context)
    {
        try
        {
            if (context.Message.VolumeControllers.IsEmpty())
            {
                return;
            }

            // Get the current volume controllers, before updating them
            var currentVolumeControllers = _volumeControllersService.GetVolumeControllers();

            foreach (var volumeController in context.Message.VolumeControllers)
            {
                _logger.LogInformation("Updating volume controller {VolumeControllerId}", volumeController.Id);
                var updated = _volumeControllersService.UpdateVolumeController(volumeController);

                // A failed update returns before the after-snapshot, so nothing is published for
                // this batch.
                if (!updated)
                {
                    _logger.LogWarning(
                        "Failed to update volume controller {VolumeControllerId} because it was not found in the cache. " +
                        "Cache is out of sync — reinitializing.", volumeController.Id);
                    await TryReinitializeCacheAsync(context.CancellationToken);
                    return;
                }
            }

            // Read only after every update in the batch succeeded, for comparison with the
            // snapshot taken before the loop.
            var updatedVolumeControllers = _volumeControllersService.GetVolumeControllers();

            // The publish runs before the sync. If the sync throws, the catch rebuilds the cache
            // after the message has already been sent.
            await PublishVolumeControllerUpdateMessage(currentVolumeControllers, updatedVolumeControllers);
            await SyncWithVolumeControllerConsumersAsync(context.CancellationToken);
        }
        catch (Exception ex)
        {
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogWarning(ex, "Failed to handle updating volume controllers. Cache may be out of sync — reinitializing.");
            await TryReinitializeCacheAsync(context.CancellationToken);
        }
    }

    private async Task PublishVolumeControllerUpdateMessage(
        List<VolumeControllerDto> volumeControllersBefore, List<VolumeControllerDto> volumeControllersAfter)
    {
        // Entries in the after snapshot that AreDifferent reports against the before snapshot. The
        // reverse comparison below fills Before.
        var addedAndUpdatedItems = volumeControllersAfter.AreDifferent(volumeControllersBefore);
        if (addedAndUpdatedItems.Count > 0)
        {
            // CancellationToken.None means this publish is not tied to the consumer's cancellation
            // token.
            await _bus.Publish(new VolumeControllersUpdatedMessage
            {
                Before = volumeControllersBefore.AreDifferent(volumeControllersAfter),
                After = addedAndUpdatedItems
            }, CancellationToken.None);
        }
    }

    private async Task SyncWithVolumeControllerConsumersAsync(CancellationToken ct)
    {
        // Volume controller actions are synced before triggers, and both use the consumer's token.
        await _acsActionService.SyncVolumeControllerActionsAsync(ct);
        await _acsTriggersService.SyncTriggersAsync(ct);
    }

    /// <summary>
    /// Attempts to fully reinitialize the volume controller cache, skipping if a reload is already in progress.
    /// Uses a <see cref="SemaphoreSlim"/> guard so concurrent fallback triggers don't queue up and
    /// reload the cache multiple times in sequence.
    /// </summary>
    private async Task TryReinitializeCacheAsync(CancellationToken ct)
    {
        // A zero timeout returns false at once while another rebuild holds the slot, so concurrent
        // callers skip rather than queue. An already-cancelled ct makes WaitAsync throw instead.
        var acquired = await _reinitSemaphore.WaitAsync(0, ct);

        if (!acquired)
        {
            _logger.LogDebug("Volume controller cache reinitialization already in progress — skipping concurrent request.");
            return;
        }

        try
        {
            await _volumeControllersService.InitializeAsync(ct);
        }
        catch (Exception ex)
        {
            // The failure is reported and logged but not rethrown, so the handler that called this
            // ends normally.
            _telemetryService.SendException(TelemetryCategory.Cache, ex);
            _logger.LogError(ex, "Failed to reinitialize volume controller cache after detecting it was out of sync.");
        }
        finally
        {
            // Released in finally so a failed InitializeAsync still frees the slot for the next
            // out-of-sync detection.
            _reinitSemaphore.Release();
        }
    }
}
