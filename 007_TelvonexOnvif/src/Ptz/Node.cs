namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// Represents the PTZNode ONVIF data type.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Initializes a new <see cref="Node"/> instance.
        /// </summary>
        public Node(
            NodeId id,
            Space2DDescription[] absolutePanTiltPositionSpace,
            Space2DDescription[] relativePanTiltTranslationSpace,
            Space2DDescription[] continuousPanTiltVelocitySpace,
            Space1DDescription[] panTiltSpeedSpace,
            Space1DDescription[] absoluteZoomPositionSpace,
            Space1DDescription[] relativeZoomTranslationSpace,
            Space1DDescription[] continuousZoomVelocitySpace,
            Space1DDescription[] zoomSpeedSpace)
        {
            // Each space array may be null when the camera omits that space, so null means not
            // stated rather than empty.
            this.Id = id;
            // Arrays are kept by reference, so changes to an element array after construction show
            // through these properties.
            this.AbsolutePanTiltPositionSpace = absolutePanTiltPositionSpace;
            this.RelativePanTiltTranslationSpace = relativePanTiltTranslationSpace;
            this.ContinuousPanTiltVelocitySpace = continuousPanTiltVelocitySpace;
            this.PanTiltSpeedSpace = panTiltSpeedSpace;
            this.AbsoluteZoomPositionSpace = absoluteZoomPositionSpace;
            this.RelativeZoomTranslationSpace = relativeZoomTranslationSpace;
            this.ContinuousZoomVelocitySpace = continuousZoomVelocitySpace;
            this.ZoomSpeedSpace = zoomSpeedSpace;
        }

        /// <summary>
        /// The NODE ID (reference token) value that is used to identify the PTZ node instance or PTZType (if exist).
        /// </summary>
        public NodeId Id { get; private set; }

        /// <summary>
        /// The absolute pan tilt position space.
        /// </summary>
        public Space2DDescription[] AbsolutePanTiltPositionSpace { get; private set; }

        /// <summary>
        /// The relative pan tilt translation space.
        /// </summary>
        public Space2DDescription[] RelativePanTiltTranslationSpace { get; private set; }

        /// <summary>
        /// The continuous pan tilt velocity space.
        /// </summary>
        public Space2DDescription[] ContinuousPanTiltVelocitySpace { get; private set; }

        /// <summary>
        /// The pan tilt speed space.
        /// </summary>
        public Space1DDescription[] PanTiltSpeedSpace { get; private set; }

        /// <summary>
        /// The absolute zoom position space.
        /// </summary>
        public Space1DDescription[] AbsoluteZoomPositionSpace { get; private set; }

        /// <summary>
        /// The relative zoom translation space.
        /// </summary>
        public Space1DDescription[] RelativeZoomTranslationSpace { get; private set; }

        /// <summary>
        /// The continuous zoom velocity space.
        /// </summary>
        public Space1DDescription[] ContinuousZoomVelocitySpace { get; private set; }

        /// <summary>
        /// The zoom speed space.
        /// </summary>
        public Space1DDescription[] ZoomSpeedSpace { get; private set; }
    }
}
