/*
 * Sets a volume controller to a requested volume in response to an ACS action. Consume passes the
 * id and volume to the volume controller service, then looks the controller up and logs an event
 * with its name and volume offset. A failing service call or event log is logged, raised as an
 * alarm and reported to telemetry. Unlike the mute and offset consumers, a controller missing at
 * lookup time is not treated as an alarm.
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
    /// Defines the <see cref="SetVolumeControllerConsumer" />
    /// </summary>
    public class SetVolumeControllerConsumer : IConsumer<SetVolumeControllerMessage>
    {
        private readonly IVolumeControllersService _volumeControllersService;
        private readonly IEventLoggingService _eventLoggingService;
        private readonly IAlarmLoggingService _alarmLoggingService;
        private readonly ITelemetryService _telemetryService;
        private readonly ILogger<SetVolumeControllerConsumer> _logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="SetVolumeControllerConsumer"/> class
        /// </summary>
        /// <param name="volumeControllersService">Defines the <see cref="VolumeControllersService"/></param>
        /// <param name="eventLoggingService">Defines the <see cref="EventLoggingService"/></param>
        /// <param name="alarmLoggingService">Defines the <see cref="AlarmLoggingService"/></param>
        /// <param name="telemetryService">Defines the <see cref="ITelemetryService"/></param>
        /// <param name="logger">Defines the <see cref="ILogger{SetVolumeControllerConsumer}"/></param>
        public SetVolumeControllerConsumer(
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
        public async Task Consume(ConsumeContext<SetVolumeControllerMessage> context)
        {
            try
            {
                var volumeControllerId = context.Message.VolumeControllerId;
                await _volumeControllersService.SetVolumeControllerVolumeAsync(
                    volumeControllerId,
                    context.Message.Volume,
                    context.CancellationToken
                );

                // FirstOrDefault returns null when no controller has the id, and that case is
                // handled below instead of throwing into the catch.
                var volumeController = _volumeControllersService.GetVolumeControllers().FirstOrDefault(volumeController => volumeController.Id == volumeControllerId);
                if (volumeController is null)
                {
                    // This path logs a warning, sends telemetry and returns. The volume call has
                    // already returned, no event log is written and no alarm is raised.
                    _logger.LogWarning("Could not send event log to ACS that a volume controller was updated because " +
                        "there was no volume controllermatching the given id: {volumeControllerId}", volumeControllerId);
                    _telemetryService.SendException(TelemetryCategory.Bus, new Core.VolumeControllers.Exceptions.VolumeControllerException("Could not find volume controller with id " + volumeControllerId));
                    return;
                }
                // The Y value logged is the controller's VolumeOffset as read after the update,
                // not the Volume from the message.
                await _eventLoggingService.SendEventLogAsync("UpdatedVolumeOnVolumeControllerXToY", "Updated volume on volume controller", [ volumeController.NiceName, volumeController.VolumeOffset ], context.CancellationToken);
            }
            catch(Exception ex)
            {
                // Failures from the service call or the event log share one alarm key, and the
                // full message text goes into the error log. If the alarm call throws, telemetry
                // is skipped and the exception leaves Consume.
                _logger.LogError(ex, "Could not set volume controller to desired value. {message}", context.Message.ToString());
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotUpdateVolumeOnVolumeControllerFromActionRule", ct: context.CancellationToken);
                _telemetryService.SendException(TelemetryCategory.Bus, ex);
            }
        }
    }
}
