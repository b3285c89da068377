/*
 * Contract for a telemetry sender that is initialized once and can be switched on and off. It
 * sends events and exceptions with dimensions, and collects aggregated messages that
 * FlushAggregations later sends per interval.
 */
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Dto;

namespace Lannetor.Component.Telemetry;

public interface ITelemetryService
{
    public string AcsServerId { get; set; }
    public string AamSiteId { get; set; }

    void Initialize(ServerTelemetrySettingsDto telemetrySettings, string componentId, string instrumentationKey,
        string productVersion, CancellationToken ct, string? acsServerId = null);

    bool IsTelemetryEnabled();
    void EnableTelemetry();
    void DisableTelemetry();
    void AggregateMessage(ITelemetryMessage telemetryMessage);

    /// <summary>
    /// Sends the aggregates stored under the given intervals and removes them.
    /// </summary>
    Task FlushAggregations(List<TelemetryAggregationInterval> telemetryToFlush);

    void SendTelemetry(TelemetryCategory category, string label,
        IDictionary<string, string>? customDimensions = null);

    void SendException(TelemetryCategory category, Exception exception,
        IDictionary<string, string>? customDimensions = null);

    Task FlushAsync(CancellationToken ct);
}
