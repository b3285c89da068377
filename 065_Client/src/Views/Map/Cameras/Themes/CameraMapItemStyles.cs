/*
 * Holds fixed resource key strings for camera map item brushes and an ellipse stroke style, so
 * code refers to these resources by property instead of repeating literals.
 */
using System.Diagnostics.CodeAnalysis;

namespace Client.Views.Map.Cameras.Themes
{
    public static class CameraMapItemStyles
    {
        public static string MotionRecordingBrush
        {
            get { return "CameraMapItemMotionRecordingBrush"; }
        }

        public static string ContinuousRecordingBrush
        {
            get { return "CameraMapItemContinuousRecordingBrush"; }
        }

        public static string ManualRecordingBrush
        {
            get { return "CameraMapItemManualRecordingBrush"; }
        }

        public static string EllipseStrokeStyle
        {
            get { return "CameraMapItemEllipseStrokeStyle"; }
        }
    }
}
