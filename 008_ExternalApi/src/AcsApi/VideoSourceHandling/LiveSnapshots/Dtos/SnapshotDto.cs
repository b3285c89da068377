/*
 * Pairs a camera identifier with raw image bytes. The array reference is kept as given, so later
 * changes to it by the caller show through.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.LiveSnapshots.Dtos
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
