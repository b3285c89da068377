/*
 * Response holding the live snapshots as a list, with no paging flag.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.LiveSnapshots.Dtos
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
