/*
 * Counts exceptions per telemetry category; Exception keys compare by reference.
 */
namespace NatsAdmin.Telemetry.Model;

public class TelemetryExceptionDataModel
{
    public IDictionary<TelemetryCategory, IDictionary<Exception, int>> ExceptionsByCategory { get; } =
        new Dictionary<TelemetryCategory, IDictionary<Exception, int>>();
}
