/*
 * One page of camera capability entries, with ContainsLastCapability telling the caller whether
 * this page includes the final entry.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class GetCameraCapabilitiesRspDto
    {
        public GetCameraCapabilitiesRspDto(IList<CameraCapabilityDto> capabilities, bool containsLastCapability)
        {
            Capabilities = capabilities;
            ContainsLastCapability = containsLastCapability;
        }

        public IList<CameraCapabilityDto> Capabilities { get; }
        public bool ContainsLastCapability { get; }
    }
}
