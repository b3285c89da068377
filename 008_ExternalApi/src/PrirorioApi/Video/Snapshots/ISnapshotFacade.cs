/*
 * WCF service contract that takes snapshots of several cameras in one cancellable call. It passes
 * a preferred resolution and gets back image bytes keyed by camera id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.Snapshots.Dtos;

namespace ExternalApi.PrirorioApi.Video.Snapshots
{
    [ServiceContract]
    public interface ISnapshotFacade
    {
        /// <summary>
        ///     Takes a snapshot of the cameras in the list.
        /// </summary>
        Task<GetSnapshotRspDto> GetSnapshotAsync(
            IEnumerable<CameraIdDto> cameraIds,
            ResolutionDto preferredResolution,
            CancellationToken ct);
    }
}
