/*
 * Holds only an integer video index, stored without range checks.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
{
    public class SnapshotResultDto
    {
        public SnapshotResultDto(int videoIndex)
        {
            VideoIndex = videoIndex;
        }

        public int VideoIndex { get; }
    }
}
