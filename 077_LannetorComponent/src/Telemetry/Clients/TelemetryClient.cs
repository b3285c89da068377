/*
 * Fetches the server's telemetry settings with a GET to TelemetryFacade/GetServerTelemetrySettings
 * through the shared client, then deserializes the body into ServerTelemetrySettingsDto.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Clients.Acs.Exceptions;
using Lannetor.Component.Telemetry.Dto;
using Lannetor.Component.Telemetry.Exceptions;

namespace Lannetor.Component.Telemetry.Clients;

public class TelemetryClient : ITelemetryClient
{
    private readonly IAcsClient client;

    public TelemetryClient(IAcsClient client)
    {
        this.client = client;
    }

    public async Task<ServerTelemetrySettingsDto> GetServerTelemetrySettings(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await client.SendRequestAsync(HttpMethod.Get, "TelemetryFacade/GetServerTelemetrySettings", cancellationToken);
            var serverTelemetrySettingsDto =
                await client.DeserializeResponseAsync<ServerTelemetrySettingsDto>(response, cancellationToken);
            return serverTelemetrySettingsDto;
        }
        catch (Exception ex)
        {
            // Any failure, including cancellation, request errors or deserialization errors, is
            // wrapped in TelemetryException, so callers see a single exception type.
            throw new TelemetryException("Could not get telemetry settings from PribeVo Pro", ex);
        }
    }
}
