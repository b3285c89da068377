/*
 * Holds the list of snapshots from GetSnapshotAsync. Unlike the other list responses, it has no
 * last-item flag.
 */
using System.Collections.Generic;

namespace ExternalApi.PrirorioApi.Video.Snapshots.Dtos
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
