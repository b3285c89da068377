/*
 * Service contract that takes a read-only batch of snapshot requests plus a useDeltaFrames flag
 * and returns a list of snapshots in one cancellable call.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Video.RecordingSnapshots.Dtos;

namespace ExternalApi.AcsApi.Video.RecordingSnapshots
{
    [ServiceContract]
    public interface IRecordingSnapshotFacade
    {
        Task<IList<SnapshotDto>> GetSnapshotsAsync(
            IReadOnlyList<GetSnapshotRequestDto> snapshotRequests,
            bool useDeltaFrames,
            CancellationToken ct);
    }
}
