/*
 * Pulses volume-change trigger instances when a volume controller's offset moves far enough. Each
 * update message carries before and after controller lists. The consumer loads all volume-change
 * instances, keeps those targeting a controller in the before list, and tests each against the
 * change in offset. All qualifying instances are fired together in one pulse call. A failure is
 * logged, raised as an alarm and sent to telemetry, and is not rethrown.
 */
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Bus.Messages.VolumeControllers;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Core.AcsTriggers.Service;
using MassTransit;

namespace Lannetor.Component.Core.AcsTriggers.Consumer
{
    public class VolumeChangeTriggerConsumer : IConsumer<VolumeControllersUpdatedMessage>, IConsumer<TriggerInstanceChangedMessage>
    {
        private IAcsTriggersService _acsTriggersService;
        private IAlarmLoggingService _alarmLoggingService;
        private ITelemetryService _telemetryService;
        private ILogger<VolumeChangeTriggerConsumer> _logger;

        public VolumeChangeTriggerConsumer(IAcsTriggersService acsTriggersService,
            IAlarmLoggingService alarmLoggingService,
            ITelemetryService telemetryService,
            ILogger<VolumeChangeTriggerConsumer> logger)
        {
            _acsTriggersService = acsTriggersService;
            _alarmLoggingService = alarmLoggingService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <summary>
        /// Returns at once without doing any work; instances are reloaded from the service on every
        /// volume update anyway.
        /// </summary>
        public Task Consume(ConsumeContext<TriggerInstanceChangedMessage> context)
        {
            return Task.CompletedTask;
        }

        public async Task Consume(ConsumeContext<VolumeControllersUpdatedMessage> context)
        {
            try
            {
                await FireAffectedTriggersAsync(context.Message.Before, context.Message.After, context.CancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to fire volume changed triggers after zone updates");
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotTriggerActionRules", null, null, context.CancellationToken);
                _telemetryService.SendException(TelemetryCategory.AcsTriggers, ex);
            }
        }

        private async Task FireAffectedTriggersAsync(List<Core.VolumeControllers.Dto.VolumeControllerDto> volumeControllersBefore, List<Core.VolumeControllers.Dto.VolumeControllerDto> volumeControllersAfter, CancellationToken ct)
        {
            List<VolumeChangeTriggerInstanceDto> volumeChangeTriggerInstances = _acsTriggersService.GetAllVolumeChangeTriggerInstances();
            // An instance whose target matches no controller in the before list is skipped before
            // any offset comparison.
            IEnumerable<VolumeChangeTriggerInstanceDto> affectedInstances = volumeChangeTriggerInstances.Where(instance => volumeControllersBefore.Contains(volumeController => MatchesVolumeControllerId(instance.VolumeControllerId, volumeController.Id)));
            List<VolumeChangeTriggerInstanceDto> firableInstances = affectedInstances.Where(instance => ShouldFire(instance, volumeControllersBefore, volumeControllersAfter)).ToList();

            // Skips the service call when nothing qualifies, so no empty pulse is sent.
            if (firableInstances.Count > 0)
            {
                await _acsTriggersService.FireTriggerInstancesAsync(firableInstances.Select(instance => (BaseTriggerInstanceDto)instance).ToList(), TriggerActivationState.Pulse, ct);
            }
        }

        private static bool ShouldFire(VolumeChangeTriggerInstanceDto instance, List<Core.VolumeControllers.Dto.VolumeControllerDto> volumeControllersBefore, List<Core.VolumeControllers.Dto.VolumeControllerDto> volumeControllersAfter)
        {
            // For a "-2" target, Find returns the first controller in each list, so before and
            // after may not be the same controller.
            Core.VolumeControllers.Dto.VolumeControllerDto? volumeControllerBefore = volumeControllersBefore.Find(volumeController => MatchesVolumeControllerId(instance.VolumeControllerId, volumeController.Id));
            Core.VolumeControllers.Dto.VolumeControllerDto? volumeControllerAfter = volumeControllersAfter.Find(volumeController => MatchesVolumeControllerId(instance.VolumeControllerId, volumeController.Id));

            // A controller added or removed by the update has no counterpart to compare, so it
            // never fires.
            if (volumeControllerBefore == null || volumeControllerAfter == null)
            {
                return false;
            }

            double volumeDifference = volumeControllerAfter.VolumeOffset - volumeControllerBefore.VolumeOffset;

            // An unchanged offset never fires, even when the threshold is zero or negative.
            if (volumeDifference == 0)
            {
                return false;
            }

            // Direction does not matter. With an offset going from -10 to -4 the difference is 6,
            // so a threshold of 5 fires and a threshold of 7 does not.
            return Math.Abs(volumeDifference) >= instance.VolumeThreshold;
        }

        private static bool MatchesVolumeControllerId(string volumeControllerTargetId, string volumeControllerId)
        {
            // A target id of "-2" matches every controller id, so a rule targeting "-2" applies to
            // every controller.
            return volumeControllerTargetId == volumeControllerId || volumeControllerTargetId == "-2";
        }
    }
}
