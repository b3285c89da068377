/*
 * Declares a factory that builds an ITelemetryInstance from an ITelemetryContext.
 */
using Telvonex.Telemetry;

namespace NatsAdmin.Telemetry
{
    public interface ITelemetryInstanceFactory
    {
        ITelemetryInstance CreateInstance(ITelemetryContext telemetryContext);
    }
}
