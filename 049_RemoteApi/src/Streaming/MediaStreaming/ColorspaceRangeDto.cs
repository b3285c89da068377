using System.Runtime.Serialization;
using WindowsClientApi.VideoSourceHandling.Onvif;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// An ONVIF colorspace range: the colorspace URI and the range of each of its three channels.
    /// </summary>
    [DataContract]
    public class ColorspaceRangeDto
    {
        [DataMember] public string Colorspace { get; set; }
        [DataMember] public FloatRangeDto X { get; set; }
        [DataMember] public FloatRangeDto Y { get; set; }
        [DataMember] public FloatRangeDto Z { get; set; }
    }
}
