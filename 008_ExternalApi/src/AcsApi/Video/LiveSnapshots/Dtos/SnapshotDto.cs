/*
 * One live snapshot: the camera it belongs to and the raw image bytes, stored as the given array.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.LiveSnapshots.Dtos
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
