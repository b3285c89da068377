/*
 * One snapshot from a recording: camera id, the time as a string, and the raw image bytes.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.RecordingSnapshots.Dtos
{
    public class SnapshotDto
    {
        public SnapshotDto(CameraIdDto cameraId, string time, byte[] imageData)
        {
            CameraId = cameraId;
            ImageData = imageData;
            Time = time;
        }

        public CameraIdDto CameraId { get; }
        public string Time { get; }
        public byte[] ImageData { get; }
    }
}
