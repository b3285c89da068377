using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Common.ServerManagement
{
    /// <summary>
    /// Restarts a server's service.
    /// </summary>
    [ServiceContract]
    public interface IServerRestartFacade
    {
        /// <summary>
        /// False when the server did not start restarting.
        /// </summary>
        Task<bool> RestartServerAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
