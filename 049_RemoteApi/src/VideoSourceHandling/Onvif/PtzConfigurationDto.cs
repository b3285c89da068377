using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF PTZ configuration: its limits, the default space URIs, speeds, timeout
    /// (xsd:duration text) and ramps.
    /// </summary>
    [DataContract]
    public class PtzConfigurationDto
    {
        public PtzConfigurationDto(
            string id,
            string nodeId,
            Space2DDescriptionDto panTiltLimits,
            Space1DDescriptionDto zoomLimits,
            string defaultAbsolutePantTiltPositionSpace,
            string defaultAbsoluteZoomPositionSpace,
            string defaultRelativePanTiltTranslationSpace,
            string defaultRelativeZoomTranslationSpace,
            string defaultContinuousPanTiltVelocitySpace,
            string defaultContinuousZoomVelocitySpace,
            string defaultPanTiltSpeedSpace,
            Vector2DDto panTiltSpeed,
            string defaultZoomSpeedSpace,
            float? zoomSpeed,
            string name,
            int useCount,
            string defaultPTZTimeout,
            int moveRamp,
            bool moveRampSpecified,
            int presetRamp,
            bool presetRampSpecified,
            int presetTourRamp,
            bool presetTourRampSpecified)
        {
            Id = id;
            NodeId = nodeId;
            PanTiltLimits = panTiltLimits;
            ZoomLimits = zoomLimits;
            DefaultAbsolutePantTiltPositionSpace = defaultAbsolutePantTiltPositionSpace;
            DefaultAbsoluteZoomPositionSpace = defaultAbsoluteZoomPositionSpace;
            DefaultRelativePanTiltTranslationSpace = defaultRelativePanTiltTranslationSpace;
            DefaultRelativeZoomTranslationSpace = defaultRelativeZoomTranslationSpace;
            DefaultContinuousPanTiltVelocitySpace = defaultContinuousPanTiltVelocitySpace;
            DefaultContinuousZoomVelocitySpace = defaultContinuousZoomVelocitySpace;
            DefaultPanTiltSpeedSpace = defaultPanTiltSpeedSpace;
            PanTiltSpeed = panTiltSpeed;
            DefaultZoomSpeedSpace = defaultZoomSpeedSpace;
            ZoomSpeed = zoomSpeed;
            Name = name;
            UseCount = useCount;
            DefaultPTZTimeout = defaultPTZTimeout;
            MoveRamp = moveRamp;
            MoveRampSpecified = moveRampSpecified;
            PresetRamp = presetRamp;
            PresetRampSpecified = presetRampSpecified;
            PresetTourRamp = presetTourRamp;
            PresetTourRampSpecified = presetTourRampSpecified;
        }

        [DataMember] public string Id { get; private set; }
        [DataMember] public string NodeId { get; private set; }
        [DataMember] public Space2DDescriptionDto PanTiltLimits { get; private set; }
        [DataMember] public Space1DDescriptionDto ZoomLimits { get; private set; }
        [DataMember] public string DefaultAbsolutePantTiltPositionSpace { get; private set; }
        [DataMember] public string DefaultAbsoluteZoomPositionSpace { get; private set; }
        [DataMember] public string DefaultRelativePanTiltTranslationSpace { get; private set; }
        [DataMember] public string DefaultRelativeZoomTranslationSpace { get; private set; }
        [DataMember] public string DefaultContinuousPanTiltVelocitySpace { get; private set; }
        [DataMember] public string DefaultContinuousZoomVelocitySpace { get; private set; }
        [DataMember] public string DefaultPanTiltSpeedSpace { get; private set; }
        [DataMember] public Vector2DDto PanTiltSpeed { get; private set; }
        [DataMember] public string DefaultZoomSpeedSpace { get; private set; }
        [DataMember] public float? ZoomSpeed { get; private set; }
        [DataMember] public string Name { get; private set; }
        [DataMember] public int UseCount { get; private set; }
        [DataMember] public string DefaultPTZTimeout { get; private set; }
        [DataMember] public int MoveRamp { get; private set; }
        [DataMember] public bool MoveRampSpecified { get; private set; }
        [DataMember] public int PresetRamp { get; private set; }
        [DataMember] public bool PresetRampSpecified { get; private set; }
        [DataMember] public int PresetTourRamp { get; private set; }
        [DataMember] public bool PresetTourRampSpecified { get; private set; }
    }
}
