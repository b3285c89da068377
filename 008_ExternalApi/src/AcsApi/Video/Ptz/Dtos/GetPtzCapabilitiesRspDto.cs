/*
 * One page of PTZ capabilities plus a flag telling whether the page includes the last capability
 * available.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.Ptz.Dtos
{
    public class GetPtzCapabilitiesRspDto
    {
        public GetPtzCapabilitiesRspDto(IList<PtzCapabilityDto> capabilities, bool containsLastCapability)
        {
            Capabilities = capabilities;
            ContainsLastCapability = containsLastCapability;
        }

        public IList<PtzCapabilityDto> Capabilities { get; }
        public bool ContainsLastCapability { get; }
    }
}
