/*
 * Wraps the ACS plugin action endpoints: each method POSTs a request DTO to a PluginActionFacade
 * route through IAcsClient. The listing method deserializes the response body, while add, update
 * and remove report only whether the HTTP status was successful. Any exception, cancellation
 * included, is rethrown as AcsActionException with the original kept as the inner exception.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.AcsActions.Exceptions;

namespace Lannetor.Component.Core.AcsActions.Clients;

public class AcsActionClient : IAcsActionClient
{
    private readonly IAcsClient _client;

    public AcsActionClient(IAcsClient client)
    {
        _client = client;
    }

    public async Task<GetActionsResponseDto> GetActionsAsync(CancellationToken ct)
    {
        // The request carries no fields, yet it is still sent with POST like the other routes.
        GetActionsRequestDto request = new();
        try
        {
            var httpResponse = await _client.SendRequestAsync(HttpMethod.Post, "PluginActionFacade/GetActions", ct, request);
            return await _client.DeserializeResponseAsync<GetActionsResponseDto>(httpResponse, ct);
        }
        catch (Exception e)
        {
            throw new AcsActionException("Could not get component actions from ACS", e);
        }
    }

    public async Task<bool> AddActionAsync(AddOrUpdateActionRequestDto addOrUpdateAction, CancellationToken ct)
    {
        try
        {
            var httpResponse = await _client.SendRequestAsync(HttpMethod.Post, "PluginActionFacade/AddAction", ct, addOrUpdateAction);
            // A non-success status returned by SendRequestAsync comes back as false instead of an
            // exception, so callers must check the result.
            return httpResponse.IsSuccessStatusCode;
        }
        catch (Exception e)
        {
            throw new AcsActionException("Could not add action to ACS", e);
        }
    }

    public async Task<bool> UpdateActionAsync(AddOrUpdateActionRequestDto addOrUpdateAction, CancellationToken ct)
    {
        try
        {
            var httpResponse = await _client.SendRequestAsync(HttpMethod.Post, "PluginActionFacade/UpdateAction", ct, addOrUpdateAction);
            // Same contract as AddActionAsync: false means ACS answered with a non-success status,
            // and an exception means the call itself failed.
            return httpResponse.IsSuccessStatusCode;
        }
        catch (Exception e)
        {
            throw new AcsActionException("Could not update action in ACS", e);
        }
    }

    public async Task<bool> RemoveActionAsync(RemoveActionRequestDto action, CancellationToken ct)
    {
        try
        {
            var httpResponse = await _client.SendRequestAsync(HttpMethod.Post, "PluginActionFacade/RemoveAction", ct, action);
            // Returns false on a non-success status, including when the action to remove does not
            // exist, if ACS answers that case with an error status.
            return httpResponse.IsSuccessStatusCode;
        }
        catch (Exception e)
        {
            throw new AcsActionException("Could not remove action from ACS", e);
        }
    }
}
