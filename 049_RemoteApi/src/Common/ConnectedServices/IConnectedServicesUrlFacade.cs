using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ConnectedServices.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ConnectedServices
{
    /// <summary>
    /// The addresses of the connected services' web pages for a server's organization.
    /// </summary>
    [ServiceContract]
    public interface IConnectedServicesUrlFacade
    {
        Task<ConnectedServicesUrlDto> GetMySystemsUrlAsync(ServerIdDto serverId, CancellationToken ct);

        Task<ConnectedServicesUrlDto> GetMyCloudStorageUrlAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
