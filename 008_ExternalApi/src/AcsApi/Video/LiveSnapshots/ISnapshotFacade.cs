using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.LiveSnapshots.Dtos;

namespace ExternalApi.AcsApi.Video.LiveSnapshots
{
    /// <summary>
    /// Fetches live snapshots for several cameras in one call. The resolution is a preference only.
    /// </summary>
    [ServiceContract]
    public interface ISnapshotFacade
    {
        /// <summary>
        /// Get a Live Snapshot.
        /// </summary>
        /// <param name="cameraIds">The ids of the cameras to take snapshots from.</param>
        /// <param name="preferredResolution">The preferred resolution of the image.</param>
        /// <param name="ct">Cancellation token</param>
        Task<GetSnapshotRspDto> GetSnapshotAsync(
            IReadOnlyList<CameraIdDto> cameraIds,
            ResolutionDto preferredResolution,
            CancellationToken ct);
    }
}
