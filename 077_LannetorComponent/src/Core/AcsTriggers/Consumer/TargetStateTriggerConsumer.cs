/*
 * Fires target-state action-rule triggers when the enabled flag of a destination, device, site or
 * zone changes, and when an OnTargetState trigger instance is itself changed. Each entity-update
 * handler runs the generic FireAffectedTriggersAsync over the message's before and after lists.
 * That method selects enabled instances whose target's Enabled flag flipped in the way the
 * instance asks for, and fires them as one Pulse batch. For a changed trigger instance, the
 * current enabled state is read from the target service and there is no previous value. Every
 * handler routes exceptions to HandleGeneralException, which logs, sends an alarm and reports
 * telemetry without rethrowing.
 */
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Bus.Messages.Targets.Destinations;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Bus.Messages.Targets.Sites;
using Lannetor.Component.Bus.Messages.Targets.Zones;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.AcsTriggers.Triggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Consumer
{
  public class TargetStateTriggerConsumer :
    IConsumer<DevicesUpdatedMessage>,
    IConsumer,
    IConsumer<ZonesUpdatedMessage>,
    IConsumer<DestinationsUpdatedMessage>,
    IConsumer<TriggerInstanceChangedMessage>,
    IConsumer<SiteUpdatedMessage>
  {
    private readonly IAcsTriggersService _acsTriggersService;
    private readonly ITargetService _targetService;
    private readonly IAlarmLoggingService _alarmLoggingService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<TargetStateTriggerConsumer> _logger;

    public TargetStateTriggerConsumer(
      IAcsTriggersService acsTriggersService,
      ITargetService targetService,
      IAlarmLoggingService alarmLoggingService,
      ITelemetryService telemetryService,
      ILogger<TargetStateTriggerConsumer> logger)
    {
      this._acsTriggersService = acsTriggersService;
      this._targetService = targetService;
      this._alarmLoggingService = alarmLoggingService;
      this._telemetryService = telemetryService;
      this._logger = logger;
    }

    /// <summary>
    /// The four entity handlers differ only in the DTO type and in the context text passed to
    /// HandleGeneralException.
    /// </summary>
    public async Task Consume(ConsumeContext<DestinationsUpdatedMessage> context)
    {
      try
      {
        await this.FireAffectedTriggersAsync<DestinationDto>(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
      }
      catch (Exception e)
      {
        await this.HandleGeneralException("destination updates", e, context.CancellationToken);
      }
    }

    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
      try
      {
        await this.FireAffectedTriggersAsync<DeviceDto>(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
      }
      catch (Exception e)
      {
        await this.HandleGeneralException("device updates", e, context.CancellationToken);
      }
    }

    public async Task Consume(ConsumeContext<SiteUpdatedMessage> context)
    {
      try
      {
        await this.FireAffectedTriggersAsync<SiteDto>(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
      }
      catch (Exception e)
      {
        await this.HandleGeneralException("site updates", e, context.CancellationToken);
      }
    }

    public async Task Consume(ConsumeContext<TriggerInstanceChangedMessage> context)
    {
      try
      {
        // Changes to other trigger kinds are ignored, because this handler only evaluates
        // OnTargetState instances.
        if (!(context.Message.TriggerId == "OnTargetState"))
          return;
        int triggerInstanceId = context.Message.TriggerInstanceId;
        // Find returns null when no instance has this id, for example when the changed instance is
        // no longer listed by the service.
        TargetStateTriggerInstanceDto triggerInstanceDto = this._acsTriggersService.GetAllTargetStateTriggerInstances().Find(instance => instance.InstanceId == triggerInstanceId);
        if (triggerInstanceDto == null)
        {
          this._logger.LogError("Failed to find trigger instance for updated trigger {TriggerInstanceId}", triggerInstanceId);
          await this._alarmLoggingService.SendAlarmLogAsync("CouldNotTriggerActionRules", ct: context.CancellationToken);
          AcsTriggerException telemetryException = new AcsTriggerException(string.Format("Failed to find trigger instance for updated trigger {0}", triggerInstanceId), null);
          this._telemetryService.SendException(TelemetryCategory.Triggering, telemetryException);
          // The throw is caught by the catch below, so HandleGeneralException runs for this case
          // as well.
          throw telemetryException;
        }
        if (!triggerInstanceDto.Enabled)
        {
          this._logger.LogInformation("Skip fire trigger: {triggerId}, with id: {instanceId}, due to it is disabled in the rule engine.", triggerInstanceDto.TriggerId, triggerInstanceDto.InstanceId);
        }
        else
        {
          bool targetEnabled = this._targetService.TargetEnabled(triggerInstanceDto.TargetId);
          // There is no earlier value, so the before value is null. AnyChange therefore never
          // fires here, while TargetEnabled and TargetDisabled fire based on the target's current
          // state alone.
          if (!TargetStateTriggerConsumer.MatchesStateChange(triggerInstanceDto.TriggerState, new bool?(), targetEnabled))
            return;
          // The single instance is fired as a Pulse, the same activation state that entity updates
          // use.
          await this._acsTriggersService.FireTriggerInstancesAsync(new List<BaseTriggerInstanceDto>(1)
          {
            triggerInstanceDto
          }, TriggerActivationState.Pulse, context.CancellationToken);
        }
      }
      catch (Exception ex)
      {
        await this.HandleGeneralException("trigger instance update", ex, context.CancellationToken);
      }
    }

    public async Task Consume(ConsumeContext<ZonesUpdatedMessage> context)
    {
      try
      {
        await this.FireAffectedTriggersAsync<ZoneDto>(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
      }
      catch (Exception e)
      {
        await this.HandleGeneralException("zone updates", e, context.CancellationToken);
      }
    }

    private async Task FireAffectedTriggersAsync<T>(
      List<T> targetsBefore,
      List<T> targetsAfter,
      CancellationToken ct)
      where T : ITargetDto
    {
      // ShouldFire is evaluated for each instance, and ToList completes before firing. An unknown
      // state throws before any instance is fired.
      List<TargetStateTriggerInstanceDto> instancesToFire = this._acsTriggersService.GetAllTargetStateTriggerInstances().Where<TargetStateTriggerInstanceDto>(instance => TargetStateTriggerConsumer.ShouldFire<T>(instance, targetsBefore, targetsAfter)).ToList<TargetStateTriggerInstanceDto>();
      if (instancesToFire.Count <= 0)
        return;
      await this._acsTriggersService.FireTriggerInstancesAsync(instancesToFire.Select<TargetStateTriggerInstanceDto, BaseTriggerInstanceDto>(instance => instance).ToList<BaseTriggerInstanceDto>(), TriggerActivationState.Pulse, ct);
    }

    private static bool ShouldFire<T>(
      TargetStateTriggerInstanceDto instance,
      List<T> targetsBefore,
      List<T> targetsAfter)
      where T : ITargetDto
    {
      // Targets are matched by Id on both sides. A target that was added or removed in this update
      // finds no partner and is skipped.
      T? targetBefore = targetsBefore.Find(target => target.Id == instance.TargetId);
      T? targetAfter = targetsAfter.Find(target => target.Id == instance.TargetId);
      // A disabled instance is filtered out here, so it is never fired by entity updates.
      if (!instance.Enabled)
        return false;
      if (targetBefore is null || targetAfter is null)
        return false;
      // Only a flip of Enabled counts. Changes to other fields of the target never fire these
      // triggers.
      if (targetBefore.Enabled == targetAfter.Enabled)
        return false;
      return TargetStateTriggerConsumer.MatchesStateChange(instance.TriggerState, new bool?(targetBefore.Enabled), targetAfter.Enabled);
    }

    private static bool MatchesStateChange(
      TargetStateChange stateChanged,
      bool? targetEnabledBefore,
      bool targetEnabledAfter)
    {
      // Example: before=true, after=false gives TargetDisabled true, AnyChange true and
      // TargetEnabled false. Because ShouldFire has already required a flip, AnyChange fires on
      // every flip that reaches here.
      return stateChanged switch
      {
        TargetStateChange.TargetEnabled => targetEnabledAfter,
        TargetStateChange.AnyChange => targetEnabledBefore.HasValue && targetEnabledBefore.GetValueOrDefault() != targetEnabledAfter,
        TargetStateChange.TargetDisabled => !targetEnabledAfter,
        _ => throw new AcsTriggerException($"Unknown target state ID {stateChanged}", null),
      };
    }

    /// <summary>
    /// The context string only fills the log message. The alarm code is the same for every caller.
    /// </summary>
    private async Task HandleGeneralException(
      string context,
      Exception e,
      CancellationToken ct)
    {
      this._logger.LogError(e, "Failed to fire target state triggers after {context}", context);
      await this._alarmLoggingService.SendAlarmLogAsync("CouldNotTriggerActionRules", ct: ct);
      this._telemetryService.SendException(TelemetryCategory.Triggering, e);
    }
  }
}
