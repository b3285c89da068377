/*
 * Image bytes paired with a camera id. The array reference is stored as passed, so later changes
 * the caller makes to the array show through ImageData.
 */
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;

namespace Telvonex.PrirorioApi.Video.Snapshots.Dtos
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
