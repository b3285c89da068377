namespace Telvonex.Dewarp.Private
{
    using System;
    using System.Windows;
    using System.Windows.Media.Media3D;


    /// <summary>
    /// Class that helps dewarp translate mouse position to valid PTZ angles.
    /// </summary>
    internal static class DewarpPtzCalculator
    {
        #region Constants

        private const double DegreesToRadians = 0.017453292519943295;
        private const double RadiansToDegrees = 57.29577951308232;
        private const double Epsilon = 0.000001;

        #endregion

        #region Public Methods

        /// <summary>
        /// Calculates the pan tilt angles from overview.
        /// </summary>
        /// <param name="mouseCoordinates">The mouse coordinates.</param>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="tiltOrientation">The camera's orientation</param>
        /// <returns>The calculated Pan and Tilt values in Radians.</returns>
        public static PanTilt CalculatePanTiltFromOverviewCoordinates(Point mouseCoordinates, double width, double height, TiltOrientation tiltOrientation)
        {
            // The overview is treated as a centered square of side equal to the height; x and y
            // become -0.5 to 0.5 inside it. For example, on 1920×1080 the mouse at (960, 540)
            // gives (0, 0).
            double offset = height / 2.0;
            double offsetFractionX = offset / width;
            double offsetFractionY = offset / height;
            double x = mouseCoordinates.X / width - ((1.0 - (2.0 * offsetFractionX)) / 2.0);
            double y = mouseCoordinates.Y / height - ((1.0 - (2.0 * offsetFractionY)) / 2.0);
            x = (x / (2 * offsetFractionX)) - 0.5;
            y = 0.5 - (y / (2 * offsetFractionY));

            double pan;
            double tilt;

            if (tiltOrientation == TiltOrientation.Wall)
            {
                // In wall mode the overview maps straight across: each edge is ±90° of pan or
                // tilt.
                tilt = 180.0 * y;

                return AdjustPanTiltToLimits(180.0 * x, tilt, tiltOrientation);
            }

            // Aligns atan2 so that pan 0 points up in the image. The -270 branch keeps the
            // lower-left quadrant from going past 180 before it is limited.
            pan = x < 0 && y < 0 ? -270 : 90;
            pan -= RadiansToDegrees * Math.Atan2(y, x);
            // The distance from the center sets the tilt: the center gives -90°, and a radius of
            // 0.5 gives 0°.
            tilt = -180.0 * (0.5 - Math.Sqrt((y * y) + (x * x)));
            if (tiltOrientation == TiltOrientation.Desk)
            {
                pan = -pan;
                tilt = -tilt;
            }

            tilt = CompensateTiltAngle(tilt, tiltOrientation);

            return AdjustPanTiltToLimits(pan, tilt, tiltOrientation);
        }

        /// <summary>
        /// Calculates the pan tilt angles from the provided mouse coordinates as well as the currentPanTilt.
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="currentPanTilt">The current PanTilt.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="tiltFieldOfView">The tilt field of view.</param>
        /// <returns>The calculated Pan and Tilt values in Radians.</returns>
        public static PanTilt CalculatePanTiltAngles(Point mousePoint, PanTilt currentPanTilt, double width, double height, double tiltFieldOfView)
        {
            Point normalizedPos = NormalizeMousePosition(mousePoint, width, height);

            double t0;
            // Beyond ±90° the view is flipped over the pole, so the mouse axes are inverted and
            // the tilt is reflected back into -90 to 90 for the math.
            if (Math.Abs(currentPanTilt.Tilt) > 90)
            {
                normalizedPos.X = -normalizedPos.X;
                normalizedPos.Y = -normalizedPos.Y;
                t0 = currentPanTilt.Tilt > 90 ? (180.0 - currentPanTilt.Tilt) * DegreesToRadians : (-180.0 - currentPanTilt.Tilt) * DegreesToRadians;
            }
            else
            {
                t0 = currentPanTilt.Tilt * DegreesToRadians;
            }

            double cosTilt = Math.Cos(t0);
            double sinTilt = Math.Sin(t0);
            double hFov = GetHorizontalFieldOfView(tiltFieldOfView, height / width);
            double vFov = GetVerticalFieldOfView(tiltFieldOfView);

            double tanNz = Math.Tan(hFov / 2);
            double tanNy = Math.Tan(vFov / 2);
            double yao = (normalizedPos.X * tanNz) * (normalizedPos.X * tanNz);
            double zao = (normalizedPos.Y * tanNy) * (normalizedPos.Y * tanNy);

            // theta is the cosine of the ray's angle from the view telvonex: 1 at the center and
            // smaller toward the edges.
            double theta = 1.0 / Math.Sqrt(1.0 + yao + zao);

            // Calculate the new Tilt and Pan
            double tempQx = cosTilt - (normalizedPos.Y * tanNy * sinTilt);
            double tempQy = normalizedPos.X * tanNz;
            double calculatedTiltAngle = sinTilt + (normalizedPos.Y * tanNy * cosTilt);

            // The argument is clamped because rounding can push it slightly past ±1, which would
            // make Asin return NaN.
            var newTilt = RadiansToDegrees * Math.Asin(AdjustToArcSinLimits(theta * calculatedTiltAngle));
            var newPan = GetDeltaPan(newTilt, theta, tempQx, tempQy) + currentPanTilt.Pan;
            return new PanTilt(newPan, MapBackToOriginalCoordinateSystem(currentPanTilt.Tilt, newTilt, tempQx, calculatedTiltAngle));
        }

        /// <summary>
        /// Calculates the new center position of the image
        /// </summary>
        /// <param name="mousePoint">The current mouse position</param>
        /// <param name="currentPanTilt">The PanTilt for the current image</param>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        /// <param name="tiltFieldOfView">The field of view</param>
        /// <param name="tiltOrientation">The orientation of the image</param>
        /// <param name="isTouchPanEvent">
        /// If the call of this method corresponds to a touch pan event.
        /// </param>
        /// <returns>PanTilt of the new center position</returns>
        public static PanTilt CalculateCenterAngles(Point mousePoint, PanTilt currentPanTilt, double width, double height, double tiltFieldOfView, TiltOrientation tiltOrientation, bool isTouchPanEvent = false)
        {
            PanTilt calculatedAngles = CalculatePanTiltAngles(mousePoint, currentPanTilt, width, height, tiltFieldOfView);
            return AdjustPanTiltToLimits(calculatedAngles.Pan, calculatedAngles.Tilt, tiltOrientation, isTouchPanEvent);
        }

        /// <summary>
        /// Calculates the angles depending on the panTilt position and the x,y position in the image.
        /// Also calculates the point where the PTZ values are calculated for
        /// </summary>
        /// <param name="mousePoint">Position of mouse relative to the dewarped image.</param>
        /// <param name="currentPanTilt">Center position of the dewarped image in PanTilt coordinates</param>
        /// <param name="width">Dewarped image width</param>
        /// <param name="height">Dewarped image height</param>
        /// <param name="tiltFieldOfView">Field of view</param>
        /// <param name="tiltOrientation">Camera orientation</param>
        /// <returns>Zoom position in PanTilt coordinates</returns>
        public static PanTilt.ZoomPanTilt CalculateZoomAngles(Point mousePoint, PanTilt currentPanTilt, double width, double height, double tiltFieldOfView, TiltOrientation tiltOrientation)
        {
            var calculatedPanTilt = CalculatePanTiltAngles(mousePoint, currentPanTilt, width, height, tiltFieldOfView);

            // Near the poles, or on a pan jump greater than 75°, the mouse point is unreliable, so
            // the zoom uses the image center instead.
            if (Math.Abs(calculatedPanTilt.Tilt) > 80
                || Math.Abs(calculatedPanTilt.Pan - currentPanTilt.Pan) > 75)
            {
                var middlePoint = new Point(width / 2.0, height / 2.0);
                return new PanTilt.ZoomPanTilt(CalculateCenterAngles(middlePoint, currentPanTilt, width, height, tiltFieldOfView, tiltOrientation), middlePoint);
            }

            return new PanTilt.ZoomPanTilt(calculatedPanTilt, mousePoint);
        }

        public static PanTilt CalculateExpectedCenter(PanTilt mousePosPanTilt, Point mousePoint, double width, double height, double tiltFieldOfView, TiltOrientation tiltOrientation)
        {
            double currentTilt = mousePosPanTilt.Tilt * DegreesToRadians;

            Point normalizedPos = NormalizeMousePosition(mousePoint, width, height);
            double hFov = GetHorizontalFieldOfView(tiltFieldOfView, height / width);
            double vFov = GetVerticalFieldOfView(tiltFieldOfView);

            CartesianHelper cartesianPoint = PanTiltToPoint(currentTilt, vFov, hFov, normalizedPos);

            // CartesianHelper.TanNz actually holds tanNy (see PanTiltToPoint).
            double assumedCenterTilt = GetAssumedCenterTilt(cartesianPoint.Point.Z, normalizedPos.Y, cartesianPoint.TanNz);

            double deltaPan = GetDeltaPan(mousePosPanTilt.Tilt, cartesianPoint.Theta, cartesianPoint.Point.X, cartesianPoint.Point.Y);
            return AdjustPanTiltToLimits(-deltaPan + mousePosPanTilt.Pan, assumedCenterTilt * RadiansToDegrees, tiltOrientation);
        }

        #endregion

        #region Private Methods

        private static double CompensateTiltAngle(double tilt, TiltOrientation tiltOrientation)
        {
            // Values below zero for ceiling (or above zero for desk) are scaled by 0.9 and pushed
            // 9° further out. For example, -30 becomes -36.
            const double CompensationFixed = 9.0;
            const double CompensationProportional = 0.1;

            if (tiltOrientation == TiltOrientation.Desk)
            {
                if (tilt > 0)
                {
                    return tilt - (CompensationProportional * tilt) + CompensationFixed;
                }
            }
            else if (tilt < 0)
            {
                return tilt - (CompensationProportional * tilt) - CompensationFixed;
            }

            return tilt;
        }

        /// <summary>
        /// Adjusts the pan to limits.
        /// </summary>
        /// <param name="newPan">The new pan.</param>
        /// <returns>The adjusted pan.</returns>
        private static double AdjustPanToLimits(double newPan)
        {
            // Only one wrap is done; a value outside -540 to 540 stays outside -180 to 180.
            if (newPan > 180)
            {
                return newPan - 360;
            }

            if (newPan < -180)
            {
                return newPan + 360;
            }

            return newPan;
        }

        /// <summary>
        /// Normalizes the mouse position.
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>Normalized Point.</returns>
        private static Point NormalizeMousePosition(Point mousePoint, double width, double height)
        {
            // Maps the image to -1 to 1 on both axes, with Y pointing up: the top-left corner is
            // (-1, 1).
            return new Point(
                ((mousePoint.X / width) - 0.5) * 2.0, 
                (0.5 - (mousePoint.Y / height)) * 2.0);
        }

        private static double GetAssumedCenterTilt(double c, double qz, double tanNz)
        {
            double qoBar = Math.Sqrt(1.0 + (qz * qz * tanNz * tanNz));
            return Math.Asin(AdjustToArcSinLimits(c / qoBar)) - Math.Asin(qz * tanNz / qoBar);
        }

        /// <summary>
        /// Gets the vertical field of view from the tilt field of view.
        /// </summary>
        /// <param name="tiltFieldOfView">Tilt field of view.</param>
        /// <returns>Field of view in vertical angle.</returns>
        private static double GetVerticalFieldOfView(double tiltFieldOfView)
        {
            return 2.0 * tiltFieldOfView;
        }

        /// <summary>
        /// Gets the horizontal field of view from the tilt field of view and the aspec ratio.
        /// </summary>
        /// <param name="tiltFieldOfView">The tilt field of view.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <returns>The horizontal field of view.</returns>
        private static double GetHorizontalFieldOfView(double tiltFieldOfView, double aspectRatio)
        {
            // A height/width aspect ratio of 0.5 doubles the half-angle tangent.
            return 2.0 * Math.Atan(Math.Tan(tiltFieldOfView) / aspectRatio);
        }

        /// <summary>
        /// Adjusts the tilt and the pan according to the limits.
        /// </summary>
        /// <param name="pan">The pan.</param>
        /// <param name="tilt">The tilt.</param>
        /// <param name="tiltOrientation">The orientation of the camera.</param>
        /// <param name="isTouchPanEvent">
        /// If the call of this method corresponds to a touch pan event.
        /// </param>
        /// <returns>PanTilt with the adjusted tilt and pan.</returns>
        private static PanTilt AdjustPanTiltToLimits(double pan, double tilt, TiltOrientation tiltOrientation, bool isTouchPanEvent = false)
        {
            pan = AdjustPanToLimits(pan);
            
            // Wall mode has separate limits than ceiling and desktop
            if (tiltOrientation == TiltOrientation.Wall)
            {
                // Tilt past the vertical is folded back, and the pan moves 90° to match; the wall
                // range is then clamped to ±90 on both axes.
                if (tilt > 90 || tilt < -90)
                {
                    pan = pan < 0 ? pan + 90 : pan - 90;
                    double diffTilt = Math.Abs(tilt) - 90;
                    tilt = tilt > 90 ? 90 - diffTilt : -90 + diffTilt;
                }

                pan = Math.Min(90, pan);
                pan = Math.Max(-90, pan);

                tilt = Math.Min(90, tilt);
                tilt = Math.Max(-90, tilt);

                return new PanTilt(pan, tilt);
            }

            // Touch panning keeps the tilt strictly inside 0 to ±80 for the mounting direction,
            // and does not fold it.
            if (isTouchPanEvent)
            {
                if (tiltOrientation == TiltOrientation.Ceiling)
                {
                    tilt = Math.Min(0, Math.Max(-80, tilt));
                }

                if (tiltOrientation == TiltOrientation.Desk)
                {
                    tilt = Math.Max(0, Math.Min(80, tilt));
                }
            }
            else
            {
                if (tilt > 90 || tilt < -90)
                {
                    // Folding past the pole turns the pan half a circle. For example, pan 30 and
                    // tilt -100 become pan -150 and tilt -80.
                    pan = pan < 0 ? pan + 180 : pan - 180;
                    double diffTilt = Math.Abs(tilt) - 90;
                    tilt = tilt > 90 ? 90 - diffTilt : -90 + diffTilt;
                }

                if (tiltOrientation == TiltOrientation.Ceiling)
                {
                    tilt = Math.Min(0, tilt);
                }

                if (tiltOrientation == TiltOrientation.Desk)
                {
                    tilt = Math.Max(0, tilt);
                }
            }

            return new PanTilt(pan, tilt);
        }

        private static double GetDeltaPan(double newTilt, double theta, double x, double y)
        {
            // At straight up or down the pan is undefined, so it returns zero change.
            if (Math.Abs(Math.Abs(newTilt) - 90) < Epsilon)
            {
                return 0;
            }

            double deltaPan;
            double sinDeltaPan = (theta * y) / Math.Cos(DegreesToRadians * newTilt);
            // The value is clamped to ±90° instead of calling Asin outside its range.
            if (sinDeltaPan >= 1)
            {
                deltaPan = 90;
            }
            else if (sinDeltaPan <= -1)
            {
                deltaPan = -90;
            }
            else
            {
                deltaPan = RadiansToDegrees * Math.Asin(sinDeltaPan);
            }

            if (x < 0)
            {
                return -deltaPan;
            }

            return deltaPan;
        }

        private static double MapBackToOriginalCoordinateSystem(double currentTilt, double newTilt, double x, double y)
        {
            // Test if camera is in the upper part of the ceiling coordinate system i.e the 180 - (-180) blind spot
            if ((Math.Abs(currentTilt) <= 90 && x >= 0) || (Math.Abs(currentTilt) > 90 && x < 0))
            {
                return newTilt;
            }

            // Map into the upper (or lower) part of the ceiling coordinate system
            newTilt = newTilt >= 0 ? 180.0 - newTilt : -180.0 - newTilt;

            // Need to shift tilt a full turn if in "North Pole" i.e. above the - 90 to 90 information lines
            if (currentTilt > 0 && y < 0)
            {
                newTilt += 360;
            }
            else if (currentTilt < 0 && y >= 0)
            {
                newTilt -= 360;
            }

            return newTilt;
        }

        private static double AdjustToArcSinLimits(double value)
        {
            return Math.Max(-1, Math.Min(1, value));
        }

        private static CartesianHelper PanTiltToPoint(
            double tilt,
            double verticalFieldOfView,
            double horizontalFieldOfView,
            Point normalizedPos)
        {
            double tanNz = Math.Tan(horizontalFieldOfView / 2);
            double tanNy = Math.Tan(verticalFieldOfView / 2);
            double yao = (normalizedPos.X * tanNz) * (normalizedPos.X * tanNz);
            double zao = (normalizedPos.Y * tanNy) * (normalizedPos.Y * tanNy);

            double theta = 1.0 / Math.Sqrt(1.0 + yao + zao);

            // Calculate the new Tilt and Pan
            double x = Math.Cos(tilt) - (normalizedPos.Y * tanNy * Math.Sin(tilt));
            double y = normalizedPos.X * tanNz;
            double z = Math.Sin(tilt) / theta;

            Point3D point = new Point3D(x, y, z);

            // The third argument is tanNy, and it is stored in the field named TanNz.
            return new CartesianHelper(point, theta, tanNy);
        }

        #endregion

        internal class CartesianHelper
        {
            #region Constructors and Destructors

            public CartesianHelper(Point3D coord, double theta, double tanNz)
            {
                this.Point = coord;
                this.Theta = theta;
                this.TanNz = tanNz;
            }

            #endregion

            #region Public Properties

            public Point3D Point { get; private set; }

            public double Theta { get; private set; }

            public double TanNz { get; private set; }

            #endregion
        }
    }

    /// <summary>
    /// Class holding Pan and Tilt.
    /// </summary>
    internal class PanTilt
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PanTilt"/> class.
        /// </summary>
        /// <param name="pan">The pan.</param>
        /// <param name="tilt">The tilt.</param>
        public PanTilt(double pan, double tilt)
        {
            this.Pan = pan;
            this.Tilt = tilt;
        }

        #endregion

        #region Public Properties

        public double Pan { get; private set; }

        public double Tilt { get; private set; }

        #endregion

        internal class ZoomPanTilt
        {
            #region Constructors and Destructors

            public ZoomPanTilt(PanTilt panTilt, Point mousePoint)
            {
                this.PanTilt = panTilt;
                this.MousePoint = mousePoint;
            }

            #endregion

            #region Public Properties

            public PanTilt PanTilt { get; private set; }

            public Point MousePoint { get; private set; }

            #endregion
        }
    }
}
