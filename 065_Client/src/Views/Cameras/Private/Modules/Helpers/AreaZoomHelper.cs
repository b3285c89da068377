namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System;
    using System.Windows;

    /// <summary>
    /// The get area pan/ zoom location.
    /// </summary>
    public class AreaZoomHelper
    {
        /// <summary>
        /// The threshold.
        /// </summary>
        private const double Threshold = 20d;

        /// <summary>
        /// The view port size.
        /// </summary>
        private Size viewPortSize;

        /// <summary>
        /// Gets the center point.
        /// </summary>
        public Point CenterPoint => new Point(this.StartPoint.X + ((this.EndPoint.X - this.StartPoint.X) / 2), this.StartPoint.Y + ((this.EndPoint.Y - this.StartPoint.Y) / 2));

        /// <summary>
        /// Gets or sets the end point.
        /// </summary>
        public Point EndPoint { get; set; }

        /// <summary>
        /// Gets or sets the start point.
        /// </summary>
        public Point StartPoint { get; set; }

        /// <summary>
        /// Gets the translate transform point.
        /// </summary>
        public Point TranslateTransformPoint => new Point(this.CenterPoint.X - (this.viewPortSize.Width / 2), this.CenterPoint.Y - (this.viewPortSize.Height / 2));

        /// <summary>
        /// Gets the radius.
        /// </summary>
        public double Radius => Math.Sqrt(Math.Pow(this.CenterPoint.X - this.EndPoint.X, 2d) + Math.Pow(this.CenterPoint.Y - this.EndPoint.Y, 2d));

        /// <summary>
        /// Gets the area size.
        /// </summary>
        public Size AreaSize => new Size(Math.Abs(this.EndPoint.X - this.StartPoint.X), Math.Abs(this.EndPoint.Y - this.StartPoint.Y));

        /// <summary>
        /// Gets the zoom factor.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                // A region narrower than the viewport is limited by its height, otherwise by its
                // width. In a 1600x900 viewport a 400x400 region has ratio 1 < 1.78, giving
                // 900/400 = 2.25.
                if (this.AreaSize.AspectRatio() < this.viewPortSize.AspectRatio())
                {
                    // A zero-size region makes this divide by zero and return infinity; callers
                    // check IsAboveThreshold first.
                    return this.viewPortSize.Height / this.AreaSize.Height;
                }

                return this.viewPortSize.Width / this.AreaSize.Width;
            }
        }

        /// <summary>
        /// Gets the render transform origin.
        /// </summary>
        public Point RenderTransformOrigin
        {
            get
            {
                // The centre as a 0..1 fraction of the viewport; the origin is then pushed further
                // from the middle in proportion to how far the region is off-centre.
                var relativeCenterPoint = new Point(this.CenterPoint.X / this.viewPortSize.Width, this.CenterPoint.Y / this.viewPortSize.Height);
                var realAreaSize = Size.Empty;
                if (this.AreaSize.AspectRatio() < this.viewPortSize.AspectRatio())
                {
                    // Grows the region to the viewport aspect ratio before computing the
                    // displacement.
                    realAreaSize = new Size(this.AreaSize.Height * this.viewPortSize.AspectRatio(), this.AreaSize.Height);
                }
                else
                {
                    realAreaSize = new Size(this.AreaSize.Width, this.AreaSize.Width / this.viewPortSize.AspectRatio());
                }

                var relativeDisplacement = new Point(realAreaSize.Width * (relativeCenterPoint.X - 0.5), realAreaSize.Height * (relativeCenterPoint.Y - 0.5));
                var adjustedCenterPoint = new Point(this.CenterPoint.X + relativeDisplacement.X, this.CenterPoint.Y + relativeDisplacement.Y);

                return new Point(adjustedCenterPoint.X / this.viewPortSize.Width, adjustedCenterPoint.Y / this.viewPortSize.Height);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is above threshold.
        /// </summary>
        public bool IsAboveThreshold => this.Radius > Threshold;

        /// <summary>
        /// Sets the view port size.
        /// </summary>
        /// <param name="newViewPortSize">
        /// The new view port size.
        /// </param>
        public void SetViewPortSize(Size newViewPortSize)
        {
            // Must be set before any derived property is read; the default empty size yields NaN
            // or infinite results.
            this.viewPortSize = newViewPortSize;
        }
    }
}
