using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A device's ONVIF OSD options: how many overlays it holds (in total and per text type; null
    /// = no limit given) and what each overlay may be set to.
    /// </summary>
    [DataContract]
    public class OsdOptionsDto
    {
        [DataMember] public bool SupportsOsd { get; set; }
        [DataMember] public int MaxTotalOsds { get; set; }
        [DataMember] public int? MaxPlainTextOsds { get; set; }
        [DataMember] public int? MaxDateOsds { get; set; }
        [DataMember] public int? MaxTimeOsds { get; set; }
        [DataMember] public int? MaxDateAndTimeOsds { get; set; }
        [DataMember] public IList<OsdTypeDto> SupportedOsdTypes { get; set; } = new List<OsdTypeDto>();
        [DataMember] public IList<OsdTextTypeDto> SupportedTextTypes { get; set; } = new List<OsdTextTypeDto>();
        [DataMember] public IList<string> SupportedPositionOptions { get; set; } = new List<string>();
        [DataMember] public IList<string> SupportedDateFormats { get; set; } = new List<string>();
        [DataMember] public IList<string> SupportedTimeFormats { get; set; } = new List<string>();
        [DataMember] public IList<FontSizeOptionDto> FontSizeOptions { get; set; } = new List<FontSizeOptionDto>();
        [DataMember] public IntRangeDto FontSizeRange { get; set; }
        [DataMember] public OsdColorOptionsDto FontColorOptions { get; set; }
        [DataMember] public OsdColorOptionsDto BackgroundColorOptions { get; set; }
    }
}
