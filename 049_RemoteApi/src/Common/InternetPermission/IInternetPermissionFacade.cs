using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.InternetPermission
{
    /// <summary>
    /// Whether a server is allowed to access the internet.
    /// </summary>
    [ServiceContract]
    public interface IInternetPermissionFacade
    {
        Task<bool> GetAllowInternetAccessAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetAllowInternetAccessAsync(ServerIdDto serverId, bool allowInternetAccess, CancellationToken ct);
    }
}
