/*
 * Fetches server info from the AAM API through the injected client, in two modes.
 * GetAamServerInfoAsync is strict: IsUnreachableServerInfo inspects a non-success response first,
 * and any failure reaches the caller as a ServerInfoException or its AamApiAccessException
 * subtype. TryGetAamServerInfoAsync is lenient and turns any failure into null.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Clients;
using Lannetor.Component.Shared;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Clients.Exceptions;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.ServerInfo.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.ServerInfo.Client;

public class ServerInfoClient : IServerInfoClient
{
    private readonly IAamClient _client;
    private readonly ILogger<ServerInfoClient> _logger;

    public ServerInfoClient(IAamClient client, ILogger<ServerInfoClient> logger)
    {
        _client = client;
        _logger = logger;
    }

    public async Task<ServerInfoDto?> GetAamServerInfoAsync(CancellationToken ct)
    {
        try
        {
            var response = await _client.SendRequestAsync(HttpMethod.Get, AamApi.ServerInfoEndpoint, ct);
            // IsUnreachableServerInfo throws only for a 404; for any other failing status it
            // returns, and EnsureSuccessStatusCode below throws HttpRequestException instead.
            if (!response.IsSuccessStatusCode)
                await IsUnreachableServerInfo(response, ct);

            response.EnsureSuccessStatusCode();
            return await _client.DeserializeResponseAsync<ServerInfoDto>(response, ct);
        }
        catch (AamApiAccessException)
        {
            // Rethrown unchanged so the generic catch below does not wrap them a second time;
            // these two catches must stay above the Exception catch.
            throw;
        }
        catch (ServerInfoException)
        {
            throw;
        }
        catch (ClientException e)
        {
            _logger.LogDebug("Not connected to remote endpoint");
            throw new ServerInfoException("Not connected to remote endpoint", e);
        }
        catch (HttpRequestException e)
        {
            // Failing statuses thrown by EnsureSuccessStatusCode arrive here and are wrapped
            // without logging.
            throw new ServerInfoException("Could not get server info from TELVONEX Audio Manager Pro", e);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not get server info from TELVONEX Audio Manager Pro");
            throw new ServerInfoException("Could not get server info from TELVONEX Audio Manager Pro", ex);
        }
    }

    public async Task<ServerInfoDto?> TryGetAamServerInfoAsync(CancellationToken ct)
    {
        try
        {
            // The Try variant of the send gives null instead of a response on failure, and that
            // null is returned as is.
            var response = await _client.TrySendRequestAsync(HttpMethod.Get, AamApi.ServerInfoEndpoint, ct);
            if (response == null)
                return null;

            return await _client.DeserializeResponseAsync<ServerInfoDto>(response, ct);
        }
        catch (ClientException e)
        {
            _logger.LogDebug(e, "Not connected to remote endpoint");
            return null;
        }
        catch (Exception)
        {
            // Any other exception, including a deserialization error, becomes null without
            // logging.
            return null;
        }
    }

    private async Task IsUnreachableServerInfo(HttpResponseMessage response, CancellationToken ct)
    {
        // The response body is read as an AamErrorResponseDto, and its Status field picks the
        // case.
        var errorResponse = await _client.DeserializeResponseAsync<AamErrorResponseDto>(response, ct);
        var httpStatusCode = errorResponse.Status;
        switch (httpStatusCode)
        {
            case HttpStatusCode.NotFound:
                // Exact, case-sensitive match on the server message; a null Message throws
                // NullReferenceException, which the caller logs and wraps as ServerInfoException.
                if (errorResponse.Message.Equals("Public api is disabled. You can enable it from the GUI."))
                {
                    _logger.LogWarning("AAM Pro public api is disabled. You can enable it from the GUI.");
                    throw new AamApiAccessException("AAM Pro public api is disabled. You can enable it from the GUI.");
                }

                // Any other 404 is read as a missing endpoint on a server older than the version
                // in the message.
                _logger.LogWarning("AAM Pro target endpoint 'serverInfo' could not be found, possible reason: AAM Pro version < {minimumAamVersion}", "5.0.22");
                throw new ServerInfoException("AAM Pro target endpoint 'serverInfo' could not be found, possible reason: AAM Pro version < 5.0.22", new HttpRequestException("Not found", null, HttpStatusCode.NotFound));
        }
    }
}
