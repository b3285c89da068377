/*
 * Request for a recorded snapshot of one camera at a point in time. The time is passed as a string
 * and is not parsed here.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
{
    public class GetSnapshotRequestDto
    {
        public GetSnapshotRequestDto(CameraIdDto cameraId, string time)
        {
            CameraId = cameraId;
            Time = time;
        }

        public CameraIdDto CameraId { get; }
        public string Time { get; }
    }
}
