using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// The answer to an ONVIF imaging GetMoveOptions request.
    /// </summary>
    [DataContract]
    public class FocusMoveOptionsDto
    {
        [DataMember] public MoveOptions20Dto MoveOptions20 { get; set; }
    }
}
