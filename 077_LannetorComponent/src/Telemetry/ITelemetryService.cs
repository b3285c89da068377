/*
 * Telemetry categories and the service contract for switching telemetry on and off, aggregating
 * messages to flush later by interval, and sending events and exceptions directly.
 */
using Lannetor.Component.Telemetry.Aggregation;

namespace Lannetor.Component.Telemetry;

public enum TelemetryCategory
{
    UI,
    InternalAPI,
    Database,
    AcsService,
    AamService,
    AcsEvents,
    AamEvents,
    AcsTriggers,
    Metric,
    FrontEnd,
    ResourceMetrics
}

public interface ITelemetryService
{
    bool IsTelemetryEnabled();
    Task ConfigureTelemetrySettings(CancellationToken cancellationToken = default);
    void EnableTelemetry();
    void DisableTelemetry();
    void AggregateMessage(ITelemetryMessage telemetryMessage);
    /// <summary>
    /// Takes the same kind of interval list that GetAndRemoveMetrics on
    /// ITelemetryAggregationService accepts to pick which aggregated metrics to flush.
    /// </summary>
    Task FlushAggregations(List<TelemetryAggregationInterval> telemetryToFlush);

    void SendTelemetry(TelemetryCategory category, string label, IDictionary<string, string>? customDimensions = null);
    void SendException(TelemetryCategory category, Exception exception, IDictionary<string, string>? customDimensions = null);
    Task FlushAsync(CancellationToken ct);
}
