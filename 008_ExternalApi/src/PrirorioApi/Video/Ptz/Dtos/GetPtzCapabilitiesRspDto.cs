/*
 * Response of GetPtzCapabilitiesAsync: a list of per-camera PTZ flags for the requested range,
 * plus the ContainsLastCapability flag. The list is stored as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.PrirorioApi.Video.Ptz.Dtos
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
