/*
 * Applies a DestinationsChangedMessage to the destination cache in three stages: added, then
 * removed, then updated destination targets. Each stage that finishes publishes its own bus
 * message. The stages are chained with &&, so the first stage that reports failure stops the ones
 * after it. A false result or any exception ends in a TargetCacheReinitMessage, which is the only
 * recovery step. Adds and updates pass in the target service's current zones and devices so each
 * destination is built against them.
 */
using Lannetor.Component.Bus.Messages.Targets;
using Lannetor.Component.Bus.Messages.Targets.Destinations;
using Lannetor.Component.Bus.Messages.Targets.Extensions;
using Lannetor.Component.Bus.Consumers.CacheConsumers.Extensions;
using Lannetor.Component.Core.Destination;
using Lannetor.Component.Core.Target.Services;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Targets;

public class DestinationCacheConsumer : IConsumer<DestinationsChangedMessage>
{
    private readonly IDestinationService _destinationService;
    private readonly ITargetService _targetService;
    private readonly IBus _bus;
    private readonly ILogger<DestinationCacheConsumer> _logger;

    public DestinationCacheConsumer(
        IDestinationService destinationService,
        ITargetService targetService,
        IBus bus,
        ILogger<DestinationCacheConsumer> logger)
    {
        _destinationService = destinationService;
        _targetService = targetService;
        _bus = bus;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<DestinationsChangedMessage> context)
    {
        try
        {
            // Short-circuit order matters: if adding fails, removals and updates are never
            // attempted, and a stage that already succeeded has already changed the cache and
            // published its message before a later stage fails.
            var success = await AddDestinationsAsync(context.Message.AddedDestinations, context.CancellationToken)
                && await RemoveDestinationsAsync(context.Message.RemovedDestinations, context.CancellationToken)
                && await UpdateDestinationsAsync(context.Message.UpdatedDestinations, context.CancellationToken);

            if (!success)
            {
                _logger.LogWarning(
                    "Destination cache is out of sync with AAM — requesting target cache reinitialization.");
                // Nothing here undoes stages that already ran, so a partly applied message is left
                // to the reinitialization request to repair.
                await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex,
                "Failed to add, remove, or update destinations. Cache may be out of sync — requesting target cache reinitialization.");
            // Exceptions from any stage, including from publishing a stage message, land here and
            // take the same reinitialization path as a false result.
            await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
        }
    }

    private async Task<bool> AddDestinationsAsync(
        List<Core.Target.Dto.TargetDto> addedDestinationTargets, CancellationToken ct)
    {
        // An empty list counts as success and publishes nothing, so the chain goes on to the next
        // stage.
        if (addedDestinationTargets.IsEmpty())
        {
            return true;
        }

        var success = true;
        var addedDestinations = new List<Core.Destination.Dto.DestinationDto>();

        // Only the entries yielded by DestinationTargets() are applied; other targets in the list
        // are passed over.
        foreach (var destinationTarget in addedDestinationTargets.DestinationTargets())
        {
            // Zones and devices are fetched again for every target, and a null result from the
            // service is the only failure signal.
            var addedDestination = _destinationService.AddDestination(destinationTarget, _targetService.GetZones(), _targetService.GetAllDevices());
            if (addedDestination == null)
            {
                _logger.LogWarning(
                    "Failed to add destination {DestinationTarget} — destination cache is out of sync.",
                    destinationTarget);
                success = false;
                // Stopping at the first failure leaves earlier targets in the cache unannounced:
                // with three targets and the second failing, the first is cached but no
                // DestinationsAddedMessage goes out.
                break;
            }

            addedDestinations.Add(addedDestination);
        }

        if (success)
        {
            // Sent only when every target was added, and it carries the DTOs the service returned
            // rather than the incoming targets.
            await _bus.Publish(new DestinationsAddedMessage()
            {
                AddedDestinations = addedDestinations
            }, ct);
        }

        return success;
    }

    private async Task<bool> RemoveDestinationsAsync(
        List<Core.Target.Dto.TargetDto> removedDestinationTargets, CancellationToken ct)
    {
        if (removedDestinationTargets.IsEmpty())
        {
            return true;
        }

        var success = true;
        var removedDestinations = new List<Core.Destination.Dto.DestinationDto>();

        foreach (var destinationTarget in removedDestinationTargets.DestinationTargets())
        {
            // A null from RemoveDestination means the destination was not in the cache as
            // expected, which is treated as an out-of-sync cache.
            var removedDestination = _destinationService.RemoveDestination(destinationTarget);
            if (removedDestination == null)
            {
                _logger.LogWarning(
                    "Failed to remove destination {DestinationTarget} — destination cache is out of sync.",
                    destinationTarget);
                success = false;
                break;
            }

            removedDestinations.Add(removedDestination);
        }

        if (success)
        {
            await _bus.Publish(new DestinationsRemovedMessage()
            {
                RemovedDestinations = removedDestinations
            }, ct);
        }

        return success;
    }

    private async Task<bool> UpdateDestinationsAsync(
        List<Core.Target.Dto.TargetDto> updatedDestinationTargets, CancellationToken ct)
    {
        if (updatedDestinationTargets.IsEmpty())
        {
            return true;
        }

        var success = true;
        // A whole-cache snapshot taken before any update, because UpdateDestination's results are
        // not collected and the message is built by comparing snapshots.
        var allDestinationsBefore = _destinationService.GetAllDestinations();

        foreach (var destinationTarget in updatedDestinationTargets.DestinationTargets())
        {
            var updatedDestination = _destinationService.UpdateDestination(destinationTarget, _targetService.GetZones(), _targetService.GetAllDevices());
            if (updatedDestination == null)
            {
                _logger.LogWarning(
                    "Failed to update destination {UpdatedDestination} — destination cache is out of sync.",
                    destinationTarget);
                success = false;
                break;
            }
        }

        if (success)
        {
            var allDestinationsAfter = _destinationService.GetAllDestinations();
            await SendDestinationUpdateMessageAsync(allDestinationsBefore, allDestinationsAfter, ct);
        }

        return success;
    }

    /// <summary>
    /// Publishes only the destinations that differ between the two snapshots.
    /// </summary>
    private async Task SendDestinationUpdateMessageAsync(
        List<Core.Destination.Dto.DestinationDto> allDestinationsBefore,
        List<Core.Destination.Dto.DestinationDto> allDestinationsAfter,
        CancellationToken ct)
    {
        // Each side holds the entries that AreDifferent reports against the other list, so
        // BeforeUpdate and AfterUpdate hold the old and new forms of the changed destinations.
        var beforeUpdate = allDestinationsBefore.AreDifferent(allDestinationsAfter);
        var afterUpdate = allDestinationsAfter.AreDifferent(allDestinationsBefore);

        // If the updates left nothing detectably changed, no DestinationsUpdatedMessage is
        // published.
        if (!beforeUpdate.IsEmpty())
        {
            await _bus.Publish(new DestinationsUpdatedMessage()
            {
                BeforeUpdate = beforeUpdate,
                AfterUpdate = afterUpdate
            }, ct);
        }
    }
}
