using Telvonex.Telemetry;

namespace CollectorService.Telemetry;

/// <summary>
/// Creates a telemetry instance of the telemetry library for the given context.
/// </summary>
public class TelemetryInstanceFactory : ITelemetryInstanceFactory
{
    public ITelemetryInstance CreateInstance(ITelemetryContext telemetryContext) => new TelemetryInstance(telemetryContext);
}
