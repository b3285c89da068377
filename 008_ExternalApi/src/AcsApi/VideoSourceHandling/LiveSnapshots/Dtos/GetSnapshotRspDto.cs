/*
 * Wraps the list of live snapshots for a response, storing the list reference exactly as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.LiveSnapshots.Dtos
{
    public class GetSnapshotRspDto
    {
        public GetSnapshotRspDto(IList<SnapshotDto> snapshots)
        {
            Snapshots = snapshots;
        }

        public IList<SnapshotDto> Snapshots { get; }
    }
}
