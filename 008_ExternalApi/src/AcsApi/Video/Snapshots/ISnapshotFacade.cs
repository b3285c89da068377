/*
 * Declares a WCF service contract for asynchronously getting snapshots of the given cameras at a
 * preferred resolution, cancellable through the passed token.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.Snapshots.Dtos;

namespace ExternalApi.AcsApi.Video.Snapshots
{
    [ServiceContract]
    public interface ISnapshotFacade
    {
        Task<GetSnapshotRspDto> GetSnapshotAsync(IEnumerable<CameraIdDto> cameraIds, ResolutionDto preferredResolution, CancellationToken ct);
    }
}
