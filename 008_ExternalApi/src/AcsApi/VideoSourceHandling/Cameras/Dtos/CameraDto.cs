/*
 * Wraps a single camera id in an immutable object, with no other data or checks.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraDto
    {
        public CameraDto(CameraIdDto cameraId)
        {
            CameraId = cameraId;
        }

        public CameraIdDto CameraId { get; }
    }
}
