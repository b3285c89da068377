/*
 * Request for a recorded snapshot from one camera at a time given as an unparsed string.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.RecordingSnapshots.Dtos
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
