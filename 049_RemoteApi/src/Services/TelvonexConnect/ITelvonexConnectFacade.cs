/*
 * Declares calls that read a server's state, add a deployment agent, which returns a Uri, and
 * remove that agent again.
 */
using WindowsClientApi.Common.ServerManagement;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.TelvonexConnect
{
    [ServiceContract]
    public interface ITelvonexConnectFacade
    {
        Task<TelvonexConnectStateDto> GetStateAsync(ServerIdDto serverId, CancellationToken ct);
        Task<Uri> AddDeploymentAgentAsync(ServerIdDto serverId, CancellationToken ct);
        Task RemoveDeploymentAgentAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
