/*
 * Declares a service contract for asynchronously fetching a snapshot, as raw bytes, of a
 * discovered camera via a given server.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace WindowsClientApi.Video.Snapshots;

[ServiceContract]
public interface IDiscoveryCameraSnapshotFacade
{
    /// <summary>
    /// The token lets the caller cancel the pending request.
    /// </summary>
    Task<byte[]> GetSnapshotAsync(ServerIdDto serverIdDto, DiscoveredCameraDto camera, CancellationToken ct);
}
