namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// Defines a Ptz.Configuration type
    /// </summary>
    public class PtzConfiguration
    {
        /// <summary>
        /// Constructs a Ptz Configuration object
        /// </summary>
        public PtzConfiguration(PtzConfigurationId id, NodeId nodeId, Space2DDescription panTiltLimits, Space1DDescription zoomLimits)
        {
            // Either limit may be null, which ApiConverter passes on when the camera sends no
            // limits for that telvonex.
            this.NodeId = nodeId;
            this.PanTiltLimits = panTiltLimits;
            this.ZoomLimits = zoomLimits;
            this.Id = id;
        }

        /// <summary>
        /// The ID of the configuration
        /// </summary>
        public PtzConfigurationId Id { get; }

        /// <summary>
        /// The Ptz Node this Configuration targets.
        /// </summary>
        public NodeId NodeId { get; }

        /// <summary>
        /// The PanTilt Limits of this PTZ configuration
        /// </summary>
        public Space2DDescription PanTiltLimits { get; }

        /// <summary>
        /// The Zoom limits of this PTZ configuration
        /// </summary>
        public Space1DDescription ZoomLimits { get; }
    }
}
