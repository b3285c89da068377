using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF absolute move: the position in the named coordinate system and the speeds.
    /// </summary>
    [DataContract]
    public class OnvifAbsolutePTZMoveDto : Dto
    {
        public OnvifAbsolutePTZMoveDto(Guid serverId)
            : base(serverId)
        {
        }

        [DataMember] public string CoordinateSystem { get; set; }
        [DataMember] public float PositionX { get; set; }
        [DataMember] public float PositionY { get; set; }
        [DataMember] public float PositionZoom { get; set; }
        [DataMember] public float SpeedPanTilt { get; set; }
        [DataMember] public float SpeedZoom { get; set; }
    }
}
