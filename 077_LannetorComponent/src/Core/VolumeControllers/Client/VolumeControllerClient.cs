/*
 * Wraps the IAamClient to call the endpoints under v1.1/volumeControllers with GET, POST or PATCH
 * requests, turning responses into DTOs. Every public method logs its action, sends one request
 * and wraps any exception in a VolumeControllerException whose inner exception is the cause. That
 * includes a failed status and a cancellation. The offset and volume setters treat HTTP 422 as an
 * expected outcome: instead of throwing, they read the allowed bounds from the error body and
 * return them with Success false, and the caller decides whether to retry. Setting volume and
 * setting mute both PATCH the same controller URL and differ only in the body.
 */
using System.Net;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.VolumeControllers.Client;

public class VolumeControllerClient : IVolumeControllerClient
{
    private readonly IAamClient _client;
    private readonly ILogger<VolumeControllerClient> _logger;
    
    public VolumeControllerClient(IAamClient client, ILogger<VolumeControllerClient> logger)
    {
        _client = client;
        _logger = logger;
    }

    public async Task<List<VolumeControllerDto>> GetVolumeControllersAsync(CancellationToken ct)
    {
        _logger.LogInformation("Getting all volume controllers from TELVONEX Audio Manager Pro");
        try
        {
            // The using declaration disposes the response only after the awaited deserialization
            // in the return has finished.
            using var response = await _client.SendRequestAsync(HttpMethod.Get, "v1.1/volumeControllers", ct);
            response.EnsureSuccessStatusCode();
            return await _client.DeserializeResponseAsync<List<VolumeControllerDto>>(response, ct);
        }
        catch (Exception e)
        {
            throw new VolumeControllerException("Could not get volume controllers from TELVONEX Audio Manager Pro.", e);
        }
    }

    public async Task<VolumeControllerOffsetResponseDto> SetVolumeControllerOffsetAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct)
    {
        _logger.LogInformation("Offsetting volume on volume controller in TELVONEX Audio Manager Pro");
        try
        {
            using var response = await _client.SendRequestAsync(HttpMethod.Post, $"v1.1/volumeControllers/{volumeControllerId}/offsetVolume", ct, body);

            // The 422 is checked before EnsureSuccessStatusCode so it returns bounds instead of
            // throwing. messageParams[0] is read as the max and [1] as the min, and a missing node
            // yields null through the null-conditional chain.
            if (response.StatusCode == HttpStatusCode.UnprocessableEntity)
            {
                var jsonResponse = await _client.DeserializeResponseAsync<System.Text.Json.Nodes.JsonObject>(response, ct);
                return new VolumeControllerOffsetResponseDto
                {
                    Success = false,
                    MaxValue = jsonResponse["error"]?["messageParams"]?[0]?.ToString(),
                    MinValue = jsonResponse["error"]?["messageParams"]?[1]?.ToString()
                };
            }

            // Any other non-success status throws here and is rewrapped by the catch below.
            response.EnsureSuccessStatusCode();
            return new VolumeControllerOffsetResponseDto
            {
                Success = true
            };
        }
        catch (Exception e)
        {
            throw new VolumeControllerException("Could not offset volume for volume controller in TELVONEX Audio Manager Pro.", e);
        }
    }
    
    public async Task<VolumeControllerOffsetResponseDto> SetVolumeControllerVolumeAsync(string volumeControllerId, VolumeControllerOffsetDto body, CancellationToken ct)
    {
        _logger.LogInformation("Setting volume on volume controller in TELVONEX Audio Manager Pro");
        try
        {
            // The 422 handling is delegated to CheckVolumeControllerIntervalAsync, which applies
            // the same checks as the offset method above.
            using var response = await _client.SendRequestAsync(HttpMethod.Patch, "v1.1/volumeControllers/" + volumeControllerId, ct, body);
            
            return await CheckVolumeControllerIntervalAsync(response, ct);
        }
        catch (Exception e)
        {
            throw new VolumeControllerException($"Could not set volume controller offset in TELVONEX Audio Manager Pro.", e);
        }
    }

    public async Task MuteVolumeControllerAsync(string volumeControllerId, VolumeControllerMuteDto body, CancellationToken ct)
    {
        _logger.LogInformation("Setting mute state on volume controller in TELVONEX Audio Manager Pro");
        try
        {
            // This is the same PATCH endpoint as the volume setter; only the body type differs,
            // and no response content is read.
            using var response = await _client.SendRequestAsync(HttpMethod.Patch, "v1.1/volumeControllers/" + volumeControllerId, ct, body);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception e)
        {
            throw new VolumeControllerException($"Could not set volume controller mute state in TELVONEX Audio Manager Pro.", e);
        }
    }
    
    public async Task ToggleVolumeControllerMuteAsync(string volumeControllerId, CancellationToken ct)
    {
        _logger.LogInformation("Toggling mute state on volume controller in TELVONEX Audio Manager Pro");
        try
        {
            // No body is sent, and the resulting mute state is not returned to the caller.
            using var response = await _client.SendRequestAsync(HttpMethod.Post, $"v1.1/volumeControllers/{volumeControllerId}/toggleMute", ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception e)
        {
            throw new VolumeControllerException($"Could not toggle mute state on volume controller in TELVONEX Audio Manager Pro.", e);
        }
    }
    
    /// <summary>
    /// A 422 body with messageParams ["100", "0"] yields Success false, MaxValue "100" and MinValue
    /// "0". A 2xx yields Success true with no bounds, and any other status throws from
    /// EnsureSuccessStatusCode.
    /// </summary>
    private async Task<VolumeControllerOffsetResponseDto> CheckVolumeControllerIntervalAsync(HttpResponseMessage response, CancellationToken ct)
    {
        if (response.StatusCode == HttpStatusCode.UnprocessableEntity)
        {
            var jsonResponse = await _client.DeserializeResponseAsync<System.Text.Json.Nodes.JsonObject>(response, ct);
            return new VolumeControllerOffsetResponseDto
            {
                Success = false,
                MaxValue = jsonResponse["error"]?["messageParams"]?[0]?.ToString(),
                MinValue = jsonResponse["error"]?["messageParams"]?[1]?.ToString()
            };
        }

        response.EnsureSuccessStatusCode();
        return new VolumeControllerOffsetResponseDto
        {
            Success = true
        };
    }
}
