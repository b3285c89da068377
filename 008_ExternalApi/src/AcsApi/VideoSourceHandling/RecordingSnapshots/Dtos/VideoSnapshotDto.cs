/*
 * Combined result with optional lists of snapshot results and video results. Either list may be
 * null, so readers must check before enumerating.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
{
    public class VideoSnapshotDto
    {
        public VideoSnapshotDto(IReadOnlyList<SnapshotResultDto>? snapshots, IReadOnlyList<VideoResultDto>? videos)
        {
            Snapshots = snapshots;
            Videos = videos;
        }

        public IReadOnlyList<SnapshotResultDto>? Snapshots {get;}

        public IReadOnlyList<VideoResultDto>? Videos {get;}
    }
}
