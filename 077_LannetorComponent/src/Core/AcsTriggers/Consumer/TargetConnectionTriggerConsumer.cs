/*
 * Reacts to device update messages by comparing each target connection trigger instance's device
 * status before and after the update, and pulses the instances whose status change matches their
 * configured direction. For each instance, ShouldFire looks up the matching device in both
 * snapshots and skips devices that are missing or unchanged. It then passes the two statuses to
 * MatchesStateChange, which hands them to CountsAsOnline or CountsAsOffline. Failures while
 * evaluating or firing are logged, raised as an alarm and sent to telemetry instead of being
 * rethrown to the bus.
 */
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.AcsTriggers.Triggers.Enums;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Consumer;

public class TargetConnectionTriggerConsumer(IAcsTriggersService acsTriggersService, IAlarmLoggingService alarmLoggingService, ITelemetryService telemetryService, ILogger<TargetConnectionTriggerConsumer> logger)
    : IConsumer<DevicesUpdatedMessage>
    , IConsumer
    , IConsumer<TriggerInstanceChangedMessage>
{
    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
        try
        {
            // Both snapshots come from the same message, so each device's status is compared only
            // within this one update.
            await FireAffectedTriggersAsync<DeviceDto>(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
        }
        catch (Exception e)
        {
            // An exception from any single instance lands here, so no trigger fires for this
            // message, not even the ones that matched.
            logger.LogError(e, "Failed to fire target connection triggers after device updates");
            await alarmLoggingService.SendAlarmLogAsync("CouldNotTriggerActionRules", ct: context.CancellationToken);
            telemetryService.SendException(TelemetryCategory.Ops, e);
        }
    }

    public Task Consume(ConsumeContext<TriggerInstanceChangedMessage> context)
    {
        return Task.CompletedTask;
    }

    private async Task FireAffectedTriggersAsync<T>(List<T> targetsBefore, List<T> targetsAfter, CancellationToken ct) where T : DeviceDto
    {
        var triggerInstances = acsTriggersService.GetAllTargetConnectionTriggerInstances();

        // ToList evaluates every instance before any firing happens, so an unknown TriggerState
        // throwing in ShouldFire stops the whole batch.
        var alteredTriggers = triggerInstances.Where(instance => ShouldFire(instance, targetsBefore, targetsAfter)).ToList();

        // Skips the service call entirely when no instance matched.
        if (alteredTriggers.Count > 0)
        {
            // Matched instances are upcast to the base DTO type the service takes and fired as a
            // Pulse.
            await acsTriggersService.FireTriggerInstancesAsync(alteredTriggers.Select(instance => (BaseTriggerInstanceDto)instance).ToList(), TriggerActivationState.Pulse, ct);
        }
    }

    private static bool ShouldFire<T>(TargetConnectionTriggerInstanceDto instance, List<T> targetsBefore, List<T> targetsAfter) where T : DeviceDto
    {
        // Find returns the first match, so for the "AnyDeviceTarget" wildcard only the first
        // device whose id starts with "dev_" in each list is compared.
        var before = targetsBefore.Find(target => target.Id == instance.TargetId
            || (instance.TargetId == "AnyDeviceTarget" && target.Id.StartsWith("dev_")));
        var after = targetsAfter.Find(target => target.Id == instance.TargetId
            || (instance.TargetId == "AnyDeviceTarget" && target.Id.StartsWith("dev_")));

        // A device absent from either snapshot, such as one added or removed in this update, never
        // fires.
        if (before is null || after is null)
        {
            return false;
        }

        // Equal statuses are rejected here, so the helpers below only see real transitions.
        if (before.Status == after.Status)
        {
            return false;
        }

        return MatchesStateChange(instance.TriggerState, before.Status, after.Status);
    }

    private static bool MatchesStateChange(TargetConnectionChange stateChanged, DeviceStatus statusBefore, DeviceStatus statusAfter)
    {
        // An unlisted TargetConnectionChange value throws AcsTriggerException, which is handled in
        // Consume.
        return stateChanged switch
        {
            TargetConnectionChange.Offline => CountsAsOffline(statusBefore, statusAfter),
            TargetConnectionChange.Online => CountsAsOnline(statusBefore, statusAfter),
            _ => throw new AcsTriggerException($"Unknown target state ID {stateChanged}")
        };
    }

    /// <summary>
    /// Example: Offline to Playing returns true, while Online to Playing returns false because both
    /// are online-like; statuses outside the listed sets never count.
    /// </summary>
    private static bool CountsAsOnline(DeviceStatus statusBefore, DeviceStatus statusAfter)
    {
        if (statusBefore is DeviceStatus.Offline or DeviceStatus.Unknown or DeviceStatus.Unprovisioned)
        {
            if (statusAfter is DeviceStatus.Online or DeviceStatus.Playing)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of CountsAsOnline: Playing to Unknown returns true, while Offline to Unprovisioned
    /// returns false.
    /// </summary>
    private static bool CountsAsOffline(DeviceStatus statusBefore, DeviceStatus statusAfter)
    {
        if (statusBefore is DeviceStatus.Online or DeviceStatus.Playing)
        {
            if (statusAfter is DeviceStatus.Offline or DeviceStatus.Unknown or DeviceStatus.Unprovisioned)
            {
                return true;
            }
        }
        return false;
    }
}
