/*
 * Per-camera capability entry keyed by a camera id. It carries PTZ and dewarp support, plus a
 * speaker flag alongside the id of a speaker device; the flag and the id are stored independently
 * and never checked against each other. Lists of these entries fill GetCameraCapabilitiesRspDto.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraCapabilityDto
    {
        public CameraCapabilityDto(CameraIdDto camera, bool hasPtz, DewarpCapabilityDto dewarpCapability, bool hasSpeaker, DeviceIdDto speaker)
        {
            Camera = camera;
            HasPtz = hasPtz;
            DewarpCapability = dewarpCapability;
            HasSpeaker = hasSpeaker;
            Speaker = speaker;
        }

        public CameraIdDto Camera { get; }
        public bool HasPtz { get; }
        public DewarpCapabilityDto DewarpCapability { get; }
        public bool HasSpeaker { get; }
        public DeviceIdDto Speaker { get; }
    }
}
