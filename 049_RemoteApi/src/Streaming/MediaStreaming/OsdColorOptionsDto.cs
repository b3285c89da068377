using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A device's OSD colour options for font or background.
    /// </summary>
    [DataContract]
    public class OsdColorOptionsDto
    {
        [DataMember] public OsdColorModeDto ColorModeDto { get; set; }
        [DataMember] public IList<string> AvailableColors { get; set; } = new List<string>();
        [DataMember] public IList<ColorspaceRangeDto> ColorspaceRanges { get; set; } = new List<ColorspaceRangeDto>();
        [DataMember] public IntRangeDto TransparencyRange { get; set; }
    }
}
