/*
 * Sends HTTP calls to a device, with paths relative to the device in DeviceConnectInfo and JSON
 * bodies for POST and PUT. ApiDiscoveryService checks redirects and status itself from the
 * returned DeviceResponse.
 */
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceCommunication.DeviceInteraction
{
    public interface IDeviceCommunicator
    {
        Task<DeviceResponse> GetAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, CancellationToken ct);
        Task<DeviceResponse> PostAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, JsonContent content, CancellationToken ct);
        Task<DeviceResponse> PutAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, JsonContent content, CancellationToken ct);
    }
}
