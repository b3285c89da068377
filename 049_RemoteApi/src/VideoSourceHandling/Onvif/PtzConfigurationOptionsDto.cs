using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// The ONVIF PTZ configuration options: the spaces the device offers and its timeout range
    /// (xsd:duration text).
    /// </summary>
    [DataContract]
    public class PtzConfigurationOptionsDto
    {
        [DataMember]
        public Space2DDescriptionDto[] AbsolutePanTiltPositionSpace { get; set; }

        [DataMember]
        public Space1DDescriptionDto[] AbsoluteZoomPositionSpace { get; set; }

        [DataMember]
        public Space2DDescriptionDto[] RelativePanTiltTranslationSpace { get; set; }

        [DataMember]
        public Space1DDescriptionDto[] RelativeZoomTranslationSpace { get; set; }

        [DataMember]
        public Space2DDescriptionDto[] ContinuousPanTiltVelocitySpace { get; set; }

        [DataMember]
        public Space1DDescriptionDto[] ContinuousZoomVelocitySpace { get; set; }

        [DataMember]
        public Space1DDescriptionDto[] PanTiltSpeedSpace { get; set; }

        [DataMember]
        public Space1DDescriptionDto[] ZoomSpeedSpace { get; set; }

        [DataMember]
        public string PTZTimeoutMin { get; set; }

        [DataMember]
        public string PTZTimeoutMax { get; set; }
    }
}
