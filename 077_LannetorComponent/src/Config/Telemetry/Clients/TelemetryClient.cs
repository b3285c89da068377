/*
 * Fetches the server's telemetry settings through the shared ACS client and deserializes the
 * response into ServerTelemetrySettingsDto.
 */
using Lannetor.Component.Telemetry.Clients;
using Lannetor.Component.Clients;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Shared.Exceptions;
using Lannetor.Component.Telemetry.Dto;
using Lannetor.Component.Telemetry.Exceptions;

namespace Lannetor.Component.Config.Telemetry.Clients;

public class TelemetryClient(IAcsClient client) : ITelemetryClient
{
    public async Task<ServerTelemetrySettingsDto> GetServerTelemetrySettings(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await client.SendRequestAsync(HttpMethod.Get, "TelemetryFacade/GetServerTelemetrySettings", cancellationToken);
            return await client.DeserializeResponseAsync<ServerTelemetrySettingsDto>(response, cancellationToken);
        }
        catch (Exception ex)
        {
            // Any failure, whether from the request, deserialization or cancellation, is rethrown
            // as TelemetryException with the original kept as the inner exception.
            throw new TelemetryException("Could not get telemetry settings from PribeVo Pro", ex);
        }
    }
}
