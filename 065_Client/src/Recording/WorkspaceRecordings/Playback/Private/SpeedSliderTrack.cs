/*
 * Track that rotates the thumb about its bottom centre instead of sliding it, so the thumb works
 * like a dial needle over a 90° fan centred on straight up.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    public class SpeedSliderTrack : Track
    {
        private readonly Point transformOrigin = new Point(.5, 1);
        private const double StartAngle = Math.PI * 225 / 180; // -135 deg
        private const double EndAngleOffset = Math.PI * 90 / 180; // 90 deg
        private const double RotationOffset = 90; // offset for the WPF RotationTransform (positive angle is clock wise)

        private double ValueAngle
        {
            get
            {
                // The sweep is scaled by Value over the range width; Minimum is not subtracted
                // from Value. Example with Minimum 0 and Maximum 10: Value 0 gives 225°, Value 5
                // gives 270° and Value 10 gives 315°.
                return StartAngle + (EndAngleOffset * Value) / (Maximum - Minimum);
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            base.ArrangeOverride(arrangeSize);

            if (Thumb != null)
            {
                // Resize the Thumb after we have positioned our element
                Thumb.Arrange(new Rect(new Point((arrangeSize.Width - Thumb.DesiredSize.Width) / 2, 0), Thumb.DesiredSize));
                Thumb.RenderTransformOrigin = transformOrigin;
                // Adding 90 maps the values to rotations of 315°, 360° and 405°, so the thumb
                // points 45° left of up at Value 0, straight up at mid-range and 45° right of up
                // at Maximum.
                Thumb.RenderTransform = new RotateTransform { Angle = ToDegrees(ValueAngle) + RotationOffset };
            }

            return arrangeSize;
        }

        private static double ToDegrees(double radians)
        {
            return (radians * 180) / Math.PI;
        }
    }
}
