/*
 * Fires playback-state action-rule triggers when a devices-updated message arrives, by comparing
 * each device's status before and after the update. Trigger instances come from the triggers
 * service and are split by kind: WhilePlaying instances toggle between Active and Inactive, and
 * all other instances fire as a single Pulse. All instances are classified before anything is
 * fired. The three batches are then sent to the service in a fixed order: Pulse, then Active, then
 * Inactive. Any exception is logged and also reported as an alarm log and as telemetry, and it is
 * not rethrown.
 */
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.AcsTriggers.Triggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Service;
using MassTransit;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Consumer
{
  public class TargetPlaybackStateTriggerConsumer :
    IConsumer<DevicesUpdatedMessage>
  {
        private readonly IAcsTriggersService _acsTriggersService;

        private readonly IAlarmLoggingService _alarmLoggingService;

        private readonly ITelemetryService _telemetryService;

        private readonly ILogger<TargetPlaybackStateTriggerConsumer> _logger;

        public TargetPlaybackStateTriggerConsumer
          (IAcsTriggersService acsTriggersService, 
           IAlarmLoggingService alarmLoggingService, 
           ITelemetryService telemetryService, 
           ILogger<TargetPlaybackStateTriggerConsumer> logger)
        {
            _acsTriggersService = acsTriggersService;
            _alarmLoggingService = alarmLoggingService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

    /// <summary>
    /// Catching here means a failing update is reported but not retried. An unknown trigger state,
    /// for example, ends up here before any batch has been fired.
    /// </summary>
    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
      try
      {
        await FireAffectedTriggersAsync(context.Message.BeforeUpdate, context.Message.AfterUpdate, context.CancellationToken);
      }
      catch (Exception e)
      {
        _logger.LogError(e, "Failed to fire playback state triggers after device updates");
        // The alarm is sent before telemetry. If the alarm call throws, the exception leaves
        // Consume and telemetry is skipped.
        await _alarmLoggingService.SendAlarmLogAsync("CouldNotTriggerActionRules", ct: context.CancellationToken);
        _telemetryService.SendException(TelemetryCategory.Triggering, e);
      }
    }

    public Task Consume(ConsumeContext<TriggerInstanceChangedMessage> context) => Task.CompletedTask;

    private async Task FireAffectedTriggersAsync<T>(
      List<T> targetsBefore,
      List<T> targetsAfter,
      CancellationToken ct)
      where T : DeviceDto
    {
      // WhilePlaying instances are copied out first and then removed, so the remaining list holds
      // only the edge-triggered kinds such as PlaybackStarted and PlaybackStopped.
      List<TargetPlaybackStateTriggerInstanceDto> instances = this._acsTriggersService.GetAllTargetPlaybackStateTriggerInstances();
      List<TargetPlaybackStateTriggerInstanceDto> togglingInstances = instances.Where<TargetPlaybackStateTriggerInstanceDto>(instance => instance.TriggerState == TargetPlaybackStateChange.WhilePlaying).ToList<TargetPlaybackStateTriggerInstanceDto>();
      instances.RemoveAll(instance => instance.TriggerState == TargetPlaybackStateChange.WhilePlaying);
      // ToList forces evaluation here. An AcsTriggerException from an unrecognised state is
      // therefore raised before any FireTriggerInstancesAsync call.
      List<TargetPlaybackStateTriggerInstanceDto> pulseInstances = instances.Where<TargetPlaybackStateTriggerInstanceDto>(instance => TargetPlaybackStateTriggerConsumer.ShouldFire<T>(instance, targetsBefore, targetsAfter)).ToList<TargetPlaybackStateTriggerInstanceDto>();
      (List<TargetPlaybackStateTriggerInstanceDto> Active, List<TargetPlaybackStateTriggerInstanceDto> InActive) fireTogglingInstances = TargetPlaybackStateTriggerConsumer.ShouldFireTogglingInstances<T>(targetsBefore, targetsAfter, togglingInstances);
      List<TargetPlaybackStateTriggerInstanceDto> activeInstances = fireTogglingInstances.Active;
      List<TargetPlaybackStateTriggerInstanceDto> inActiveInstances = fireTogglingInstances.InActive;
      // Each batch is upcast to BaseTriggerInstanceDto for the service. An empty batch is skipped,
      // so the service is never called with an empty list.
      if (pulseInstances.Count > 0)
        await this._acsTriggersService.FireTriggerInstancesAsync(pulseInstances.Select<TargetPlaybackStateTriggerInstanceDto, BaseTriggerInstanceDto>(instance => instance).ToList<BaseTriggerInstanceDto>(), TriggerActivationState.Pulse, ct);
      if (activeInstances.Count > 0)
        await this._acsTriggersService.FireTriggerInstancesAsync(activeInstances.Select<TargetPlaybackStateTriggerInstanceDto, BaseTriggerInstanceDto>(instance => instance).ToList<BaseTriggerInstanceDto>(), TriggerActivationState.Active, ct);
      if (inActiveInstances.Count <= 0)
        return;
      await this._acsTriggersService.FireTriggerInstancesAsync(inActiveInstances.Select<TargetPlaybackStateTriggerInstanceDto, BaseTriggerInstanceDto>(instance => instance).ToList<BaseTriggerInstanceDto>(), TriggerActivationState.Inactive, ct);
    }

    /// <summary>
    /// Every WhilePlaying instance lands in at most one list. It is Active when its device moved
    /// into Playing and Inactive when it moved out of Playing; it lands in neither when the device
    /// is missing from either list or its status did not leave or enter Playing.
    /// </summary>
    private static (
      List<TargetPlaybackStateTriggerInstanceDto> Active,
      List<TargetPlaybackStateTriggerInstanceDto> InActive) 
      ShouldFireTogglingInstances<T>(
        List<T> targetsBefore, 
        List<T> targetsAfter, 
        List<TargetPlaybackStateTriggerInstanceDto> togglingInstances) 
          where T : DeviceDto
    {
      List<TargetPlaybackStateTriggerInstanceDto> activeInstances = new List<TargetPlaybackStateTriggerInstanceDto>();
      List<TargetPlaybackStateTriggerInstanceDto> inActiveInstances = new List<TargetPlaybackStateTriggerInstanceDto>();
      foreach (TargetPlaybackStateTriggerInstanceDto togglingInstance in togglingInstances)
      {
        // ShouldFire treats WhilePlaying like PlaybackStarted. An Idle→Playing move therefore
        // makes the instance Active.
        if (TargetPlaybackStateTriggerConsumer.ShouldFire<T>(togglingInstance, targetsBefore, targetsAfter))
          activeInstances.Add(togglingInstance);
        else if (targetsBefore.Find(target => target.Id == togglingInstance.TargetId) is T before
                 && targetsAfter.Find(target => target.Id == togglingInstance.TargetId) is T after
                 && TargetPlaybackStateTriggerConsumer.MatchesStateChange(TargetPlaybackStateChange.PlaybackStopped, before.Status, after.Status))
          inActiveInstances.Add(togglingInstance);
      }
      return (activeInstances, inActiveInstances);
    }

    private static bool ShouldFire<T>(
      TargetPlaybackStateTriggerInstanceDto instance,
      List<T> targetsBefore,
      List<T> targetsAfter)
      where T : DeviceDto
    {
      // Find returns null when no device has the instance's TargetId. This is the case when the
      // device is absent from either side of the update.
      T? targetBefore = targetsBefore.Find(target => target.Id == instance.TargetId);
      T? targetAfter = targetsAfter.Find(target => target.Id == instance.TargetId);
      if (targetBefore == null || targetAfter == null)
        return false;
      // For equal statuses MatchesStateChange would return false anyway. This early exit also
      // means an unknown trigger state only throws when the status actually changed.
      if (targetBefore.Status == targetAfter.Status)
        return false;
      return TargetPlaybackStateTriggerConsumer.MatchesStateChange(instance.TriggerState, targetBefore.Status, targetAfter.Status);
    }

    private static bool MatchesStateChange(
      TargetPlaybackStateChange stateChanged,
      DeviceStatus targetStatusBefore,
      DeviceStatus targetStatusAfter)
    {
      // Example: Playing→Idle matches PlaybackStopped only. Idle→Playing matches PlaybackStarted
      // and WhilePlaying.
      switch (stateChanged)
      {
        case TargetPlaybackStateChange.WhilePlaying:
        case TargetPlaybackStateChange.PlaybackStarted:
          return targetStatusBefore != DeviceStatus.Playing && targetStatusAfter == DeviceStatus.Playing;
        case TargetPlaybackStateChange.PlaybackStopped:
          return targetStatusBefore == DeviceStatus.Playing && targetStatusAfter != DeviceStatus.Playing;
        default:
          // The exception propagates through the LINQ query to Consume's catch block.
          throw new AcsTriggerException(string.Format("Unknown target state ID {0}", stateChanged), null);
      }
    }

    private static bool MatchesContentTypeChange(
      TargetPlaybackTypeChange typeChanged,
      string? contentTypeBefore,
      string? contentTypeAfter)
    {
      switch (typeChanged)
      {
        case TargetPlaybackTypeChange.Announcement:
          return contentTypeBefore == "announcement" && contentTypeAfter == "announcement";
        case TargetPlaybackTypeChange.Music:
          return contentTypeBefore == "music" && contentTypeAfter == "music";
        case TargetPlaybackTypeChange.Paging:
          return contentTypeBefore == "paging" && contentTypeAfter == "paging";
        default:
          throw new AcsTriggerException(string.Format("Unknown target content type ID {0}", typeChanged), null);
      }
    }
    
  }
}
