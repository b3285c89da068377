/*
 * Two ways to fetch server info: one returns non-null, the Try variant may return null.
 */
using Lannetor.Component.Core.ServerInfo.Dto;

namespace Lannetor.Component.Core.ServerInfo.Client;

public interface IServerInfoClient
{
    Task<ServerInfoDto> GetAamServerInfoAsync(CancellationToken ct);

    Task<ServerInfoDto?> TryGetAamServerInfoAsync(CancellationToken ct);
}
