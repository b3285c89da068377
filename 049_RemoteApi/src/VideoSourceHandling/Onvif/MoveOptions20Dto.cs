using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// The ONVIF imaging MoveOptions20: the focus move modes the device supports (null = not
    /// supported).
    /// </summary>
    [DataContract]
    public class MoveOptions20Dto
    {
        [DataMember] public FocusOptionsDto AbsoluteFocusOptions { get; set; }
        [DataMember] public FocusOptionsDto ContinuousFocusOptions { get; set; }
        [DataMember] public FocusOptionsDto RelativeFocusOptions { get; set; }
    }
}
