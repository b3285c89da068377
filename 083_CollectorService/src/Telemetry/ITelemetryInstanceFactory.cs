using Telvonex.Telemetry;

namespace CollectorService.Telemetry;

/// <summary>
///     Optional when creating a telemetry instance to send data as events.
///     This would be used to create a custom instance using the telemetry library and allow for multiple sources.
/// </summary>
public interface ITelemetryInstanceFactory
{
    /// <summary>Creates a telemetry instance using the custom telemetry library.</summary>
    /// <param name="telemetryContext">All relevant components regarding telemetry.</param>
    public ITelemetryInstance CreateInstance(ITelemetryContext telemetryContext);
}
