/*
 * Pairs a camera id with a flag for whether it has PTZ. It appears in capability lists and is
 * returned for a single camera by GetCameraPtzCapabilitiesAsync.
 */
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;

namespace ExternalApi.PrirorioApi.Video.Ptz.Dtos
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
