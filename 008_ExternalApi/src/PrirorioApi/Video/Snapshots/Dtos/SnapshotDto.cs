/*
 * Pairs a camera id with the raw image bytes of its snapshot. The array is stored as passed, not
 * copied.
 */
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;

namespace ExternalApi.PrirorioApi.Video.Snapshots.Dtos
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
