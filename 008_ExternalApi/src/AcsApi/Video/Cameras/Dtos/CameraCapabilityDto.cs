/*
 * Capability summary for one camera: whether it has PTZ, whether it has a speaker, and its dewarp
 * capability given as lens parameters and tilt orientation.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.Cameras.Dtos
{
    public class CameraCapabilityDto
    {
        public CameraCapabilityDto(CameraIdDto camera, bool hasPtz, DewarpCapabilityDto dewarpCapability, bool hasSpeaker)
        {
            Camera = camera;
            HasPtz = hasPtz;
            DewarpCapability = dewarpCapability;
            HasSpeaker = hasSpeaker;
        }

        public CameraIdDto Camera { get; }
        public bool HasPtz { get; }
        public DewarpCapabilityDto DewarpCapability { get; }
        public bool HasSpeaker { get; }
    }
}
