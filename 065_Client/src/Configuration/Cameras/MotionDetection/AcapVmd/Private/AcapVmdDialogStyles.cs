/*
 * Holds the resource key names used to look up the styles of the motion detection dialog views.
 */
namespace Client.Configuration.Cameras.MotionDetection.AcapVmd.Private
{
    /// <summary>
    /// Each property returns a fixed string with the Vmd prefix; a resource lookup finds a style
    /// only if a dictionary defines that exact key.
    /// </summary>
    internal static class AcapVmdDialogStyles
    {
        public static string BorderStyle => "VmdBorderStyle";
        public static string FilterSideBarStyle => "VmdSideBarStyle";
        public static string ButtonControlStyle => "VmdButtonControlStyle";
        public static string TextMessageControlStyle => "VmdTextMessageControlStyle";
        public static string FilterSliderStyle => "VmdFilterSliderStyle";
        /// <summary>
        /// The three swaying-distance keys differ only by suffix, so each one must stay distinct
        /// from the others.
        /// </summary>
        public static string SwayingDistanceComparisonStyle => "VmdSwayingDistanceComparisonStyle";
        public static string SwayingDistanceComparisonContrastStyle => "VmdSwayingDistanceComparisonContrastStyle";
        public static string SwayingDistanceComparisonArrowsStyle => "VmdSwayingDistanceComparisonArrowsStyle";
        public static string SmallObjectsComparisonStyle => "VmdSmallObjectsComparisonStyle";
        public static string SmallObjectsComparisonContrastStyle => "VmdSmallObjectsComparisonContrastStyle";
    }
}
