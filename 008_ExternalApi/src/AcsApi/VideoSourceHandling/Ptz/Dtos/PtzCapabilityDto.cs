/*
 * Immutable pair recording whether the camera named by a CameraIdDto has PTZ, with no validation.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Ptz.Dtos
{
    public class PtzCapabilityDto
    {
        public PtzCapabilityDto(CameraIdDto camera, bool hasPtz)
        {
            Camera = camera;
            HasPtz = hasPtz;
        }

        public CameraIdDto Camera { get; }
        public bool HasPtz { get; }
    }
}
