/*
 * Response holding per-camera PTZ capability entries plus a ContainsLastCapability flag. Both are
 * stored as given, and the list stays a mutable IList reference.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Ptz.Dtos
{
    public class GetPtzCapabilitiesRspDto
    {
        public GetPtzCapabilitiesRspDto(System.Collections.Generic.IList<PtzCapabilityDto> capabilities, bool containsLastCapability)
        {
            Capabilities = capabilities;
            ContainsLastCapability = containsLastCapability;
        }
        public System.Collections.Generic.IList<PtzCapabilityDto> Capabilities { get; }
        public bool ContainsLastCapability { get; }
    }
}
