using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF PTZ node: its token and the coordinate spaces it supports.
    /// </summary>
    [DataContract]
    public class NodeDto
    {
        public NodeDto(
            string nodeId,
            Space2DDescriptionDto[] absolutePanTiltPositionSpace,
            Space2DDescriptionDto[] relativePanTiltTranslationSpace,
            Space2DDescriptionDto[] continuousPanTiltVelocitySpace,
            Space1DDescriptionDto[] panTiltSpeedSpace,
            Space1DDescriptionDto[] absoluteZoomPositionSpace,
            Space1DDescriptionDto[] relativeZoomTranslationSpace,
            Space1DDescriptionDto[] continuousZoomVelocitySpace,
            Space1DDescriptionDto[] zoomSpeedSpace)
        {
            NodeId = nodeId;
            AbsolutePanTiltPositionSpace = absolutePanTiltPositionSpace;
            RelativePanTiltTranslationSpace = relativePanTiltTranslationSpace;
            ContinuousPanTiltVelocitySpace = continuousPanTiltVelocitySpace;
            PanTiltSpeedSpace = panTiltSpeedSpace;
            AbsoluteZoomPositionSpace = absoluteZoomPositionSpace;
            RelativeZoomTranslationSpace = relativeZoomTranslationSpace;
            ContinuousZoomVelocitySpace = continuousZoomVelocitySpace;
            ZoomSpeedSpace = zoomSpeedSpace;
        }

        [DataMember]
        public string NodeId { get; private set; }

        [DataMember]
        public Space2DDescriptionDto[] AbsolutePanTiltPositionSpace { get; private set; }

        [DataMember]
        public Space2DDescriptionDto[] RelativePanTiltTranslationSpace { get; private set; }

        [DataMember]
        public Space2DDescriptionDto[] ContinuousPanTiltVelocitySpace { get; private set; }

        [DataMember]
        public Space1DDescriptionDto[] PanTiltSpeedSpace { get; private set; }

        [DataMember]
        public Space1DDescriptionDto[] AbsoluteZoomPositionSpace { get; private set; }

        [DataMember]
        public Space1DDescriptionDto[] RelativeZoomTranslationSpace { get; private set; }

        [DataMember]
        public Space1DDescriptionDto[] ContinuousZoomVelocitySpace { get; private set; }

        [DataMember]
        public Space1DDescriptionDto[] ZoomSpeedSpace { get; private set; }
    }
}
