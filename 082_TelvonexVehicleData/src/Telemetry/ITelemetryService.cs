/*
 * Two cancellable async operations: refresh the telemetry configuration, then send telemetry
 * events and exceptions.
 */
namespace Telvonex.Vehicle.Data.Telemetry;

public interface ITelemetryService
{
    Task UpdateTelemetryConfigAsync(CancellationToken ct);
    Task SendTelemetryEventsAndExceptionsAsync(CancellationToken ct);
}
