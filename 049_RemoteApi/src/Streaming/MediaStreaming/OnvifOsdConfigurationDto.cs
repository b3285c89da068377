using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// One ONVIF OSD (on-screen display) of a camera. Token is empty for an OSD not created yet;
    /// X and Y (-1..1) count only for the position type "Custom".
    /// </summary>
    [DataContract]
    public class OnvifOsdConfigurationDto : Dto
    {
        public OnvifOsdConfigurationDto()
        {
        }

        public OnvifOsdConfigurationDto(Guid serverId)
            : base(serverId)
        {
        }

        [DataMember] public string Token { get; set; }
        [DataMember] public string VideoSourceConfiguration { get; set; }
        [DataMember] public string OSDType { get; set; }
        [DataMember] public float X { get; set; }
        [DataMember] public float Y { get; set; }
        [DataMember] public string PositionType { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public string ImgPath { get; set; }
        [DataMember] public OsdTextTypeDto TextType { get; set; }
        [DataMember] public string DateFormat { get; set; }
        [DataMember] public string TimeFormat { get; set; }
        [DataMember] public int FontSize { get; set; }
        [DataMember] public string FontColor { get; set; }
        [DataMember] public int? FontTransparency { get; set; }
        [DataMember] public string BackgroundColor { get; set; }
        [DataMember] public int? BackgroundTransparency { get; set; }
    }
}
