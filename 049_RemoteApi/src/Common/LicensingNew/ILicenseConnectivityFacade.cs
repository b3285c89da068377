using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.LicensingNew.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.LicensingNew
{
    /// <summary>
    /// The server's connection to the licence service: read it, switch offline (manual) licensing, check it again.
    /// </summary>
    [ServiceContract]
    public interface ILicenseConnectivityFacade
    {
        Task<LicenseConnectionStatusDto> GetConnectionStatusAsync(ServerIdDto serverId, CancellationToken ct);

        Task ToggleForceOfflineAsync(ServerIdDto serverId, bool forceOffline, CancellationToken ct);

        Task RefreshConnectivityStatusAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
