/*
 * Pairs a camera identifier with raw image bytes; the constructor keeps the caller's array rather
 * than copying it.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.Snapshots.Dtos
{
    public class SnapshotDto
    {
        public SnapshotDto(CameraIdDto cameraId, byte[] imageData)
        {
            CameraId = cameraId;
            ImageData = imageData;
        }

        public CameraIdDto CameraId { get; }
        public byte[] ImageData { get; }
    }
}
