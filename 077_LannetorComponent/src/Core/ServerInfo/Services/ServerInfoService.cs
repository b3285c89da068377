/*
 * Thin pass-through from the service interface to IServerInfoClient. Both methods await the client
 * and return its result unchanged. The strict call can still throw ServerInfoException or
 * AamApiAccessException, and the Try call still returns null on any failure. The service holds no
 * state beyond the injected client.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Core.ServerInfo.Client;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.ServerInfo.Exceptions;
using Lannetor.Component.Clients.Util;
using Lannetor.Component.Core.Settings.Services;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.ServerInfo.Services;

public class ServerInfoService : IServerInfoService
{
    private readonly IServerInfoClient _serverInfoClient;

    public ServerInfoService(IServerInfoClient serverInfoClient)
    {
        _serverInfoClient = serverInfoClient;
    }

    public async Task<ServerInfoDto> GetAamServerInfoAsync(CancellationToken ct)
    {
        return await _serverInfoClient.GetAamServerInfoAsync(ct);
    }

    public async Task<ServerInfoDto?> TryGetAamServerInfoAsync(CancellationToken ct)
    {
        return await _serverInfoClient.TryGetAamServerInfoAsync(ct);
    }
}
