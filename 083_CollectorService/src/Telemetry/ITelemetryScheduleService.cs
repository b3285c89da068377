namespace CollectorService.Telemetry;

/// <summary>
///     Creates a telemetry scheduler, that is, a process that regularly sends telemetry in a periodic manner.
/// </summary>
public interface ITelemetryScheduleService
{
    /// <summary>
    /// Starts sending scheduled telemetry with a set period (time gap) between telemetry sending.
    /// Change the relevant app-setting TelemetrySchedulingInMsBetweenStarts to change the schedule-time-gap.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task StartScheduledTelemetrySendingAsync(CancellationToken ct);

    /// <summary>Stops the scheduled telemetry sending.</summary>
    public Task<bool> StopScheduledTelemetrySendingAsync();

    /// <summary>
    /// Triggers the sending of telemetry instead of waiting for the normal time gap to happen.
    /// </summary>
    public void TriggerTelemetrySending();
}
