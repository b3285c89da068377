using System;
using System.Windows;
using Client.Common.UI.Controls.Streaming.Private.Helpers;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Geometry of an area zoom drag from StartPoint to EndPoint in viewport pixels.
    /// </summary>
    public class AreaZoomHelper
    {
        public Point EndPoint { get; set; }
        public Point StartPoint { get; set; }
        private const double Threshold = 20;

        private Size viewPortSize;

        public Point CenterPoint => new Point
            (
                StartPoint.X + (EndPoint.X - StartPoint.X) / 2,
                StartPoint.Y + (EndPoint.Y - StartPoint.Y) / 2
            );

        /// <summary>
        /// Offset of the box centre from the viewport centre, for a translate on an element centred
        /// in the viewport.
        /// </summary>
        public Point TranslateTransformPoint => new Point
            (
                CenterPoint.X - (viewPortSize.Width / 2),
                CenterPoint.Y - (viewPortSize.Height / 2)
            );

        /// <summary>
        /// Half the drag diagonal; a 30 by 40 drag gives 25.
        /// </summary>
        public double Radius => Math.Sqrt(Math.Pow(CenterPoint.X - EndPoint.X, 2) + Math.Pow(CenterPoint.Y - EndPoint.Y, 2));

        public Size AreaSize => new Size(Math.Abs(EndPoint.X - StartPoint.X), Math.Abs(EndPoint.Y - StartPoint.Y));

        public double ZoomFactor
        {
            get
            {
                // Zooms on the dimension that fills the viewport first. Example: a 1600x900
                // viewport with a 400x300 box gives 900 / 300 = 3. A zero-size box divides by
                // zero.
                return AreaSize.AspectRatio() < viewPortSize.AspectRatio() ? viewPortSize.Height / AreaSize.Height : viewPortSize.Width / AreaSize.Width;
            }
        }

        // Calculate the relative rotation origin based on relation to the midpoint of the viewport.
        public Point RenderTransformOrigin
        {
            get
            {
                Point relativeRotationOrigin = new Point(CenterPoint.X / viewPortSize.Width, CenterPoint.Y / viewPortSize.Height);

                // Get the rotation area based on aspect ratio
                Size rotationArea = Size.Empty;

                if (AreaSize.AspectRatio() < viewPortSize.AspectRatio())
                {
                    rotationArea = new Size(AreaSize.Height * viewPortSize.AspectRatio(), AreaSize.Height);
                }

                else
                {
                    rotationArea = new Size(AreaSize.Width, AreaSize.Width / viewPortSize.AspectRatio());
                }

                // Calculate the offset from the viewports midpoint and multiply that offset by our calculated rotationArea, then get the offset from the origin point.
                Point offsetFromViewPortMidPoint = new Point(rotationArea.Width * (relativeRotationOrigin.X - 0.5), rotationArea.Height * (relativeRotationOrigin.Y - 0.5));
                Point originOffset = new Point(CenterPoint.X + offsetFromViewPortMidPoint.X, CenterPoint.Y + offsetFromViewPortMidPoint.Y);

                // Render transform origin is based on relation to rotation rectangle so we need to convert it
                return new Point(originOffset.X / viewPortSize.Width, originOffset.Y / viewPortSize.Height);
            }
        }

        /// <summary>
        /// The drag only counts as a zoom once its half-diagonal exceeds 20 pixels, which is a
        /// 40-pixel diagonal.
        /// </summary>
        public bool IsAboveThreshold => Radius > Threshold;

        public void SetViewPortSize(Size newViewPortSize)
        {
            viewPortSize = newViewPortSize;
        }
    }
}
