/*
 * Tells for one camera whether it supports PTZ, as a single flag.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.Ptz.Dtos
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
