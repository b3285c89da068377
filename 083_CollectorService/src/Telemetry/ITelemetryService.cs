using CollectorService.Metrics.Model.Aggregation;
using CollectorService.Telemetry.Model;
using NatsAdmin.Telemetry;

namespace CollectorService.Telemetry;

/// <summary>Service responsible for sending telemetry to alarm and control server.</summary>
public interface ITelemetryService
{
    /// <summary>Adds by-product data the collector executable crashed and the things that were attempted to minimize the crash.
    /// All the usual 'collector service crash' telemetry will be added and ready to send.
    /// Use SendTelemetry to send it afterwards to the ACS server.</summary>
    /// <param name="executionTimeSpan">The amount of time the collector executable process was running.</param>
    /// <param name="exitCode">The last exit code the collector executable process had, if any.</param>
    /// <param name="errorOut">The last error out the collector executable output had, if any.</param>
    public void AddCollectorExecutableCrashData(TimeSpan executionTimeSpan, int? exitCode, string errorOut);

    /// <summary>Adds error to holder of telemetry.
    /// This telemetry will not be sent directly, but put in a holder to be potentially sent at a different time.
    /// Use SendTelemetry to send it afterwards to the ACS server.</summary>
    /// <param name="category">Type of telemetry.</param>
    /// <param name="exception">Information about the exception.</param>
    public void AddErrorToTelemetry(TelemetryCategory category, Exception exception);

    /// <summary>
    ///     Sends telemetry for reporting that the collector-service has crashed or multiple issues are preventing it from working.
    /// </summary>
    /// <param name="category">Type of telemetry.</param>
    /// <param name="exception">Information about the exception.</param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task<bool> SendFatalErrorTelemetryAsync(TelemetryCategory category, Exception exception, CancellationToken ct);

    /// <summary>Increase count by 1 of the amount of times the collector executable has been restarted on this day.</summary>
    public void IncreaseCollectorExecutableRestartCountPerDay();

    /// <summary>Sends error-data as telemetry to the ACS server.
    /// This includes data from the holder context of the telemetry service.</summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>True if telemetry storage is successful or allowed. False if sending was unsuccessful.</returns>
    public Task<bool> SendTelemetryEventsAndExceptionsAsync(CancellationToken ct);

    /// <summary>
    /// Adds the general scraped collector metrics as telemetry to send to the ACS server later.
    /// All associated respective metrics samples must be provided.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task AddCollectorMetricsDataAsync(AggregateResult aggregatedData, CancellationToken ct);

    /// <summary>
    /// Sends telemetry that is associated with specific events that occurred.
    /// </summary>
    /// <param name="events">The events related to the telemetry data. Normally, can be anything as it is a string description per item/event.</param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task<bool> SendEventTelemetryAsync(IEnumerable<TelemetryEvent> events, CancellationToken ct);
}
