/*
 * Sends a user-permissions request to the ACS client as a POST and reduces the outcome to a bool.
 * HTTP failures are reported to telemetry and logged, cancellation is only logged, and both return
 * false; other exceptions propagate to the caller.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.UserPermissions.Dto;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.UserPermissions.Clients;

public class UserPermissionsClient : IUserPermissionsClient
{
    private readonly IAcsClient _client;
    private readonly ILogger<UserPermissionsClient> _logger;
    private readonly ITelemetryService _telemetryService;

    public UserPermissionsClient(
        IAcsClient client,
        ILogger<UserPermissionsClient> logger,
        ITelemetryService telemetryService
    )
    {
        _client = client;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    public async Task<bool> SetUserPermissions(SetUserPermissionsRequestDto userPermissions, CancellationToken ct)
    {
        try
        {
            var response = await _client.SendRequestAsync(HttpMethod.Post,
                $"PluginPermissionFacade/SetPermissions", ct, userPermissions);
            // A non-success status returns false without any logging or telemetry.
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException e)
        {
            _telemetryService.SendException(TelemetryCategory.Default, e);
            _logger.LogError(e, "Could not set user permissions in PribeVo");
            return false;
        }
        catch (TaskCanceledException)
        {
            _logger.LogInformation("SetUserPermissions was cancelled");
            return false;
        }
    }
}
