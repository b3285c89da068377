/*
 * Handles a message asking for a volume controller to be muted, unmuted or toggled. Consume passes
 * the id and state string to the volume controller service, then writes an event log naming the
 * controller. Any exception from either step lands in one catch that logs it, raises an alarm
 * chosen by the state string, and reports telemetry. The state string drives both
 * SendEventLogAsync and SendAlarmAsync, and is matched exactly and case-sensitively against
 * "Mute", "Unmute" and "Toggle".
 */
using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Telemetry;
using MassTransit;

namespace Lannetor.Component.Bus.Consumers.AcsActions;

/// <summary>
/// Mutes the specified volume controller. Receives <see cref="MuteVolumeControllerMessage"/>.
/// </summary>
public class MuteVolumeControllerConsumer : IConsumer<MuteVolumeControllerMessage>
{
    /// <summary>
    /// Services arrive by constructor injection and are only read afterwards; the consumer keeps no
    /// per-message state.
    /// </summary>
    private readonly IVolumeControllersService _volumeControllersService;
    private readonly IEventLoggingService _eventLoggingService;
    private readonly IAlarmLoggingService _alarmLoggingService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<MuteVolumeControllerConsumer> _logger;

    /// <summary>
    /// Instantiates a new instance of the <see cref="MuteVolumeControllerConsumer"/> class
    /// </summary>
    /// <param name="volumeControllersService">Defines the <see cref="VolumeControllersService"/></param>
    /// <param name="eventLoggingService">Defines the <see cref="EventLoggingService"/></param>
    /// <param name="alarmLoggingService">Defines the <see cref="AlarmLoggingService"/></param>
    /// <param name="telemetryService">Defines the <see cref="ITelemetryService"/></param>
    /// <param name="logger">Defines the <see cref="ILogger{MuteVolumeControllerConsumer}"/></param>
    public MuteVolumeControllerConsumer(
        IVolumeControllersService volumeControllersService,
        IEventLoggingService eventLoggingService,
        IAlarmLoggingService alarmLoggingService,
        ITelemetryService telemetryService,
        ILogger<MuteVolumeControllerConsumer> logger)
    {
        _volumeControllersService = volumeControllersService;
        _eventLoggingService = eventLoggingService;
        _alarmLoggingService = alarmLoggingService;
        _telemetryService = telemetryService;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task Consume(ConsumeContext<MuteVolumeControllerMessage> context)
    {
        // The mute call runs before the event log. A failure in the log step, for example no
        // controller with the id, still reaches the catch and raises an alarm after the mute call
        // has already returned.
        try
        {
            await _volumeControllersService.MuteVolumeControllerAsync(
                context.Message.VolumeControllerId,
                context.Message.State,
                context.CancellationToken
            );
            await SendEventLogAsync(context.Message.VolumeControllerId, context.Message.State, context.CancellationToken);
        }
        catch(Exception ex)
        {
            // If SendAlarmAsync throws here, the exception leaves Consume and the telemetry report
            // below is not sent.
            _logger.LogError(ex, "Could not set mute state of volume controller to desired value.");
            await SendAlarmAsync(context.Message.State, context.CancellationToken);
            _telemetryService.SendException(TelemetryCategory.Bus, ex);
        }
    }
    
    /// <summary>
    /// Picks the alarm key from the state. Any string other than the three exact values, such as
    /// "mute" or null, gets the generic key.
    /// </summary>
    private async Task SendAlarmAsync(string state, CancellationToken ct)
    {
        switch(state)
        {
            case "Mute":
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotMuteVolumeControllerFromActionRule", ct: ct);
                break;
            case "Unmute":
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotUnmuteVolumeControllerFromActionRule", ct: ct);
                break;
            case "Toggle":
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotToggleMuteOnVolumeControllerFromActionRule", ct: ct);
                break;
            default:
                await _alarmLoggingService.SendAlarmLogAsync("CouldNotMuteUnmuteOrToggleVolumeControllerFromActionRule", ct: ct);
                break;
        }
    }

    /// <summary>
    /// Reads the controller list after the mute call. First throws InvalidOperationException when
    /// no controller has the id, which Consume turns into an alarm.
    /// </summary>
    private async Task SendEventLogAsync(string volumeControllerId, string state, CancellationToken ct)
    {
        var volumeController = _volumeControllersService.GetVolumeControllers()
            .First(controller => controller.Id == volumeControllerId);
        
        switch(state)
        {
            case "Mute":
                await _eventLoggingService.SendEventLogAsync("MutedVolumeControllerX", "Muted volume controller", [ volumeController.NiceName ], ct);
                break;
            case "Unmute":
                await _eventLoggingService.SendEventLogAsync("UnmutedVolumeControllerX", "Unmuted volume controller", [ volumeController.NiceName ], ct);
                break;
            case "Toggle":
                // For Toggle the message carries no target state, so the controller's Muted flag
                // as read here decides which of the two events is logged.
                if (volumeController.Muted)
                    await _eventLoggingService.SendEventLogAsync("UnmutedVolumeControllerX", "Unmuted volume controller", [ volumeController.NiceName ], ct);
                else
                    await _eventLoggingService.SendEventLogAsync("MutedVolumeControllerX", "Muted volume controller", [ volumeController.NiceName ], ct);
                break;
            // An unknown state is reported to telemetry and logged but not thrown, so Consume
            // returns normally and no alarm is sent for it.
            default:
                _telemetryService.SendException(TelemetryCategory.Bus, new Core.VolumeControllers.Exceptions.VolumeControllerException("Invalid volume controller state in consumer. State: " + state));
                _logger.LogError("Invalid volume controller state in consumer. State: {state}", state);
                break;
        }
    }    
}
