using Telvonex.Telemetry;

namespace NatsAdmin.Telemetry;

/// <summary>
/// The factory to create an Telvonex Telemetry Instance.
/// </summary>
public class TelemetryInstanceFactory : ITelemetryInstanceFactory
{
    /// <summary>
    /// Creates an Telvonex Telemetry Instance based on the provided Telvonex Telemetry context.
    /// </summary>
    /// <param name="telemetryContext">The telemetry context to be used.</param>
    /// <returns>An Telvonex Telemetry Instance.</returns>
    public ITelemetryInstance CreateInstance(ITelemetryContext telemetryContext)
    {
        // A new instance is made on every call; the caller owns its lifetime.
        return new TelemetryInstance(telemetryContext);
    }
}
