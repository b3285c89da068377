/*
 * Service mirror of the client's two server info calls, keeping the nullable Try variant.
 */
using Lannetor.Component.Core.ServerInfo.Dto;

namespace Lannetor.Component.Core.ServerInfo.Services;

public interface IServerInfoService
{
    Task<ServerInfoDto> GetAamServerInfoAsync(CancellationToken ct);

    Task<ServerInfoDto?> TryGetAamServerInfoAsync(CancellationToken ct);
}
