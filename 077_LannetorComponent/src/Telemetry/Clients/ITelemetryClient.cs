/*
 * Contract for fetching server telemetry settings asynchronously; the cancellation token is
 * optional.
 */
using Lannetor.Component.Telemetry.Dto;

namespace Lannetor.Component.Telemetry.Clients;

public interface ITelemetryClient
{
    Task<ServerTelemetrySettingsDto> GetServerTelemetrySettings(CancellationToken cancellationToken = default);
}
