/*
 * Holds the snapshots answering one request; the constructor stores the given list reference
 * without copying.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.Snapshots.Dtos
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
