/*
 * Handles a message that shifts a volume controller's volume by an offset. Consume asks the volume
 * controller service to apply the offset, then looks the controller up to log an event with its
 * name and a volume value. Any exception in either step is logged, raised as an alarm and reported
 * to telemetry.
 */
using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Telemetry;
using MassTransit;

namespace Lannetor.Component.Bus.Consumers.AcsActions
{
    /// <summary>
    /// Defines the <see cref="OffsetVolumeControllerConsumer" />
    /// </summary>
    public class OffsetVolumeControllerConsumer : IConsumer<OffsetVolumeControllerMessage>
    {
        private readonly IVolumeControllersService _volumeControllersService;
        private readonly IEventLoggingService _eventLoggingService;
        private readonly IAlarmLoggingService _alarmLoggingService;
        private readonly ITelemetryService _telemetryService;
        private readonly ILogger<SetVolumeControllerConsumer> _logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="OffsetVolumeControllerConsumer"/> class
        /// </summary>
        /// <param name="volumeControllersService">Defines the <see cref="VolumeControllersService"/></param>
        /// <param name="eventLoggingService">Defines the <see cref="EventLoggingService"/></param>
        /// <param name="alarmLoggingService">Defines the <see cref="AlarmLoggingService"/></param>
        /// <param name="telemetryService">Defines the <see cref="ITelemetryService"/></param>
        /// <param name="logger">Defines the <see cref="ILogger{SetVolumeControllerConsumer}"/></param>
        public OffsetVolumeControllerConsumer(
            IVolumeControllersService volumeControllersService,
            IEventLoggingService eventLoggingService,
            IAlarmLoggingService alarmLoggingService,
            ITelemetryService telemetryService,
            ILogger<SetVolumeControllerConsumer> logger)
        {
            _volumeControllersService = volumeControllersService;
            _eventLoggingService = eventLoggingService;
            _alarmLoggingService = alarmLoggingService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task Consume(ConsumeContext<OffsetVolumeControllerMessage> context)
        {
            try
            {
                // The message's Offset is passed to the service unchanged; the consumer does no
                // range checking of its own.
                await _volumeControllersService.SetVolumeControllerOffsetAsync(
                    context.Message.VolumeControllerId,
                    context.Message.Offset,
                    context.CancellationToken
                );
                
                // First throws when the id matches no controller, so the catch raises an alarm
                // even though the offset call has already returned.
                var volumeController = _volumeControllersService.GetVolumeControllers().First(volumeController => volumeController.Id == context.Message.VolumeControllerId);
                // The logged Y value is the controller's VolumeOffset as read after the update
                // plus the message Offset. For example, 10 read back with an Offset of -3 logs 7.
                await _eventLoggingService.SendEventLogAsync("UpdatedVolumeOnVolumeControllerXToY", "Updated volume on volume controller", [ volumeController.NiceName, volumeController.VolumeOffset + context.Message.Offset ], context.CancellationToken);
            }
            catch(Exception ex)
            {
                // One alarm key covers every failure here, whether it comes from the service call,
                // the lookup or the event log. If the alarm call throws, telemetry is skipped and
                // the exception leaves Consume.
                _logger.LogError(ex, "Could not offset volume controller to desired value.");
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotUpdateVolumeOnVolumeControllerFromActionRule", ct: context.CancellationToken);
                _telemetryService.SendException(TelemetryCategory.Bus, ex);
            }
        }
    }
}
