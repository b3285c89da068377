/*
 * Immutable reply of GetSnapshotAsync holding a list of SnapshotDto, each tagged with its camera
 * id.
 */
using System.Collections.Generic;

namespace Telvonex.PrirorioApi.Video.Snapshots.Dtos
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
