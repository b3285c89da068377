/*
 * One page of camera capabilities plus a flag telling whether the page includes the last
 * capability, the same paging shape as the camera list response.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.Cameras.Dtos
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
