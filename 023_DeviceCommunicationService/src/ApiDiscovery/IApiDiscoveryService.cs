/*
 * Contract for three device discovery queries, each taking the target device's connection info and
 * a cancellation token and returning a ResponseInfo subtype with the HTTP status and validity.
 */
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.ApiDiscovery;

namespace DeviceCommunication.Service.ApiDiscovery
{
    public interface IApiDiscoveryService
    {
        Task<GetApiListResponse> GetApiListAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
        Task<GetConfigDiscoveryResponse> GetConfigDiscoveryAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
        Task<GetSipSupportInfoResponse> GetSipSupportInfoAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
    }
}
