using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.Layout
{
    /// <summary>
    /// How a map icon is drawn: size, name, colour, coverage area and recording indicators. The
    /// colours are sent as R, G and B.
    /// </summary>
    [DataContract]
    public class IconParametersDto
    {
        public IconParametersDto(double mapIconSize, bool showName, NamePosition namePosition, string iconTemplateKey, byte iconColorR, byte iconColorG, byte iconColorB, bool showCoverageArea, int nameMaxLines, double coverageAreaRange, int coverageAreaWidth, double coverageAreaRotation, bool coverageAreaFlashOnActivity, byte coverageAreaColorR, byte coverageAreaColorG, byte coverageAreaColorB, bool showRecordingIndicators, bool showVideoRecordingIndicator, bool showMotionRecordingIndicator, bool showObjectDetectionRecordingIndicator, bool showActionRuleRecordingIndicator, bool smallRecordingIndicators, bool showDirectionArrow)
        {
            MapIconSize = mapIconSize;
            ShowName = showName;
            NamePosition = namePosition;
            IconTemplateKey = iconTemplateKey;
            IconColorR = iconColorR;
            IconColorG = iconColorG;
            IconColorB = iconColorB;
            ShowCoverageArea = showCoverageArea;
            NameMaxLines = nameMaxLines;
            CoverageAreaRange = coverageAreaRange;
            CoverageAreaWidth = coverageAreaWidth;
            CoverageAreaRotation = coverageAreaRotation;
            CoverageAreaFlashOnActivity = coverageAreaFlashOnActivity;
            CoverageAreaColorR = coverageAreaColorR;
            CoverageAreaColorG = coverageAreaColorG;
            CoverageAreaColorB = coverageAreaColorB;
            ShowRecordingIndicators = showRecordingIndicators;
            ShowVideoRecordingIndicator = showVideoRecordingIndicator;
            ShowMotionRecordingIndicator = showMotionRecordingIndicator;
            ShowObjectDetectionRecordingIndicator = showObjectDetectionRecordingIndicator;
            ShowActionRuleRecordingIndicator = showActionRuleRecordingIndicator;
            SmallRecordingIndicators = smallRecordingIndicators;
            ShowDirectionArrow = showDirectionArrow;
        }

        [DataMember]
        public double MapIconSize { get; set; }

        [DataMember]
        public bool ShowName { get; set; }

        [DataMember]
        public NamePosition NamePosition { get; set; }

        [DataMember]
        public string IconTemplateKey { get; set; }

        [DataMember]
        public byte IconColorR { get; set; }

        [DataMember]
        public byte IconColorG { get; set; }

        [DataMember]
        public byte IconColorB { get; set; }

        [DataMember]
        public bool ShowCoverageArea { get; set; }

        [DataMember]
        public int NameMaxLines { get; set; }

        [DataMember]
        public double CoverageAreaRange { get; set; }

        [DataMember]
        public int CoverageAreaWidth { get; set; }

        [DataMember]
        public double CoverageAreaRotation { get; set; }

        [DataMember]
        public bool CoverageAreaFlashOnActivity { get; set; }

        [DataMember]
        public byte CoverageAreaColorR { get; set; }

        [DataMember]
        public byte CoverageAreaColorG { get; set; }

        [DataMember]
        public byte CoverageAreaColorB { get; set; }

        [DataMember]
        public bool ShowRecordingIndicators { get; set; }

        [DataMember]
        public bool ShowVideoRecordingIndicator { get; set; }

        [DataMember]
        public bool ShowMotionRecordingIndicator { get; set; }

        [DataMember]
        public bool ShowObjectDetectionRecordingIndicator { get; set; }

        [DataMember]
        public bool ShowActionRuleRecordingIndicator { get; set; }

        [DataMember]
        public bool SmallRecordingIndicators { get; set; }

        [DataMember]
        public bool ShowDirectionArrow { get; set; }
    }
}
