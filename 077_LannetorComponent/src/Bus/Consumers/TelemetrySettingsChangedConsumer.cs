/*
 * Turns telemetry on or off when a settings message arrives, keeping the aggregation timer in step
 * with the telemetry service. On enable, the service is switched on and then the timer starts. On
 * disable, the timer stops first and then the service is switched off. A failure in either branch
 * is logged, raised as an alarm and then sent to telemetry, and is not rethrown.
 */
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using MassTransit;

namespace Lannetor.Component.Bus.Consumers;

public class TelemetrySettingsChangedConsumer : IConsumer<TelemetrySettingsChangedMessage>
{
    private ITelemetryService _telemetryService;
    private TelemetryAggregationTimerService _telemetryAggregationTimerService;
    private IAlarmLoggingService _alarmLoggingService;
    private ILogger<TelemetrySettingsChangedConsumer> _logger;

    public TelemetrySettingsChangedConsumer(ITelemetryService telemetryService, TelemetryAggregationTimerService telemetryAggregationTimerService,
        IAlarmLoggingService alarmLoggingService, ILogger<TelemetrySettingsChangedConsumer> logger)
    {
        _telemetryService = telemetryService;
        _telemetryAggregationTimerService = telemetryAggregationTimerService;
        _alarmLoggingService = alarmLoggingService;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<TelemetrySettingsChangedMessage> context)
    {
        try
        {
            if (context.Message.IsEnabled)
            {
                _telemetryService.EnableTelemetry();
                //Start the aggregation timer too, incase it was disabled before
                await _telemetryAggregationTimerService.StartAsync(CancellationToken.None);
            }
            else
            {
                // This is the reverse of the enable order, so the timer stops while telemetry is
                // still enabled.
                await _telemetryAggregationTimerService.StopAsync(CancellationToken.None);
                _telemetryService.DisableTelemetry();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to enable or disable telemetry service");
            await SendAlarmAsync(context.Message.IsEnabled, context.CancellationToken);
            // The exception is wrapped in an ArgumentException that names the direction: for
            // example, IsEnabled false gives "Failed to disable telemetry service". It is only
            // sent if the alarm call above did not throw.
            _telemetryService.SendException(TelemetryCategory.Components, new ArgumentException(
                $"Failed to {(context.Message.IsEnabled ? "enable" : "disable")} telemetry service", ex));
        }
    }

    /// <summary>
    /// Chooses one of two alarm identifiers by direction and passes null for both extra arguments.
    /// </summary>
    private async Task SendAlarmAsync(bool isEnabled, CancellationToken ct)
    {
        if(isEnabled)
            await _alarmLoggingService.SendAlarmLogAsync("CouldNotTurnOnTelemetryForTheTelvonexAudioManagerProComponentRestartItToTryAgain", null, null, ct);
        else
            await _alarmLoggingService.SendAlarmLogAsync("CouldNotTurnOffTelemetryForTheTelvonexAudioManagerProComponentRestartItToTryAgain", null, null, ct);
    }
}
