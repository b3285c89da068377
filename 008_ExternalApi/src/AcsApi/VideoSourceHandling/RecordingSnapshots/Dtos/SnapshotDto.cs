/*
 * Recorded snapshot holding a camera identifier, its time as an unparsed string and the raw image
 * bytes, all stored as passed.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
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
