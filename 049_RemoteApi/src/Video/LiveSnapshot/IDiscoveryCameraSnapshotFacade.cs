/*
 * Declares one call that gets a snapshot of a discovered camera through the given server and
 * returns it as raw bytes.
 */
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using System.ServiceModel;

namespace WindowsClientApi.Video.LiveSnapshot
{
    [ServiceContract]
    public interface IDiscoveryCameraSnapshotFacade
    {
        Task<byte[]> GetSnapshotAsync(ServerIdDto serverIdDto, DiscoveredCameraDto camera, CancellationToken ct);
    }
}
