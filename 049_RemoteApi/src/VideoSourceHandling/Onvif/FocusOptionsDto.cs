using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// The ranges of one ONVIF focus move mode (absolute: Position and Speed; relative: Distance
    /// and Speed; continuous: Speed).
    /// </summary>
    [DataContract]
    public class FocusOptionsDto
    {
        [DataMember] public FloatRangeDto Position { get; set; }
        [DataMember] public FloatRangeDto Distance { get; set; }
        [DataMember] public FloatRangeDto Speed { get; set; }
    }
}
