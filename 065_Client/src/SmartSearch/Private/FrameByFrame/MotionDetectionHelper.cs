using Telvonex.Core.Contracts;
using CA.Core.PolygonIntersection;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;
using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;
using WindowsPoint = System.Windows.Point;

namespace Client.SmartSearch.Private.FrameByFrame
{
    internal static class MotionDetectionHelper
    {
        #region Private fields

        /// <summary>
        /// Used to determine by what factor the getMotionCandidate image should be stepped through.
        /// </summary>
        private const int ResolutionDenominator = 4;

        /// <summary>
        /// These are per-sample steps in the 0–1 range. 1/PixelHeight ≈ 540 and 1/PixelWidth ≈ 960,
        /// so the grid is about 960×540 across the full picture.
        /// </summary>
        private const double PixelHeight = 0.00185185;
        private const double PixelWidth = 0.00104167;

        private static readonly IPolygonClipper PolygonClipper = new PolygonClipper();

        #endregion

        #region Public methods

        /// <summary>
        /// Converts the specified alt image to a bitmap.
        /// </summary>
        /// <param name="bitmapSource">The alt image.</param>
        public static Bitmap GetBitmap(BitmapSource bitmapSource)
        {
            // Returns null for a null source. CheckMotion treats a null frame as "no motion".
            if (bitmapSource == null)
            {
                return null;
            }

            // The bitmap is premultiplied 32bpp, and CopyPixels writes straight into it. The
            // source must therefore have a 4-byte-per-pixel layout that matches this stride.
            var bitmapToScan =
                new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, PixelFormat.Format32bppPArgb);

            BitmapData imageData = bitmapToScan.LockBits(
                new DrawingRectangle(DrawingPoint.Empty, bitmapToScan.Size),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);

            // An empty Int32Rect copies the whole source. The buffer size is Height*Stride of the
            // locked data.
            bitmapSource.CopyPixels(
                System.Windows.Int32Rect.Empty, imageData.Scan0, imageData.Height * imageData.Stride, imageData.Stride);

            bitmapToScan.UnlockBits(imageData);

            return bitmapToScan;
        }
        
        /// <summary>
        /// Creates a candidate points list from the specified detection area.
        /// </summary>
        /// <param name="configuration">Configuration.</param>
        public static IList<WindowsPoint> CreateSamplePoints(SmartSearchConfiguration configuration)
        {
            // The detection area uses -1..1 coordinates. Both the polygon and its bounding box are
            // mapped to 0..1 before the grid is walked, so the grid and the polygon share one
            // space.
            var samplePoints = new List<WindowsPoint>();
            IList<WindowsPoint> polygon = NormalizePoints(configuration.DetectionArea);
            var bounds = new BoundingBox(configuration.DetectionArea.ToList());

            WindowsPoint cornerPoint = NormalizePoint(bounds.Corner);
            WindowsPoint oppositeCorner = NormalizePoint(
                new WindowsPoint(bounds.Corner.X + bounds.Width, bounds.Corner.Y + bounds.Height));

            // Grid points are placed only inside the bounding box, and only those inside the
            // polygon are kept. The list is built once per session and reused for every frame.
            for (double y = cornerPoint.Y; y < oppositeCorner.Y; y += PixelHeight)
            {
                for (double x = cornerPoint.X; x < oppositeCorner.X; x += PixelWidth)
                {
                    var possiblePoint = new WindowsPoint(x, y);
                    if (!IsPointInPolygon(possiblePoint, polygon))
                    {
                        continue;
                    }

                    samplePoints.Add(possiblePoint);
                }
            }

            return samplePoints;
        }   

        /// <summary>
        /// Scans <paramref name="samplePoints"/> in <paramref name="videoFrame1"/> and 
        /// <paramref name="videoFrame2"/>, and compares the pixel bytes. If the sensitivity threshold is met, 
        /// motion is assumed.
        /// </summary>
        /// <param name="videoFrame1">Sample to compare against.</param>
        /// <param name="videoFrame2">Sample to compare.</param>
        /// <param name="configuration">Configuration.</param>
        /// <param name="samplePoints">Points to scan for in sample.</param>
        /// <returns>True if <paramref name="videoFrame2"/> is not equal to <paramref name="videoFrame1"/>; 
        /// otherwise, False.</returns>
        public static bool CheckMotion(
            Bitmap videoFrame1, Bitmap videoFrame2, SmartSearchConfiguration configuration, IList<WindowsPoint> samplePoints)
        {
            if (videoFrame1 == null || videoFrame2 == null || samplePoints.Count <= 0)
            {
                return false;
            }

            // For example, with Sensitivity 0.4 and 8000 sample points, scaledSensitivity is 0.1.
            // Every 4th point is checked, which gives totalPoints of 2000, colorTolerance of 25
            // and pixelThreshold of 200.
            var scaledSensitivity = configuration.Sensitivity / ResolutionDenominator;
            int totalPoints = samplePoints.Count / ResolutionDenominator;
            int colorTolerance = (int)(scaledSensitivity * 255);
            int pixelThreshold = (int)(scaledSensitivity * totalPoints);

            var checkedSamples = 0;
            int candidates = 0;

            // Only every ResolutionDenominator-th point is compared, which cuts the GetPixel calls
            // by four.
            for (int i = 0; i < samplePoints.Count; i += ResolutionDenominator)
            {
                WindowsPoint pixel = samplePoints[i];
                checkedSamples++;

                var delta = GetGreenByte(videoFrame1, pixel) - GetGreenByte(videoFrame2, pixel);
                if (Math.Abs(delta) >= colorTolerance)
                {
                    // The method returns as soon as enough changed pixels are found, so the rest
                    // of the frame is not read.
                    if ((candidates = candidates + 1) >= pixelThreshold)
                    {
                        return true;
                    }
                }                    

                // Let's do an early check as to whether it is even possible
                // to reach the motion threshold with the current sample size            
                var remainingRounds = totalPoints - checkedSamples;
                // If even marking every remaining sample as changed could not go past the
                // threshold, the frames are treated as still.
                if (remainingRounds + candidates <= pixelThreshold)
                {
                    return false;
                }
            }

            return false;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Returns the RGB green value of specified pixel.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="pixel">Normalized pixel coordinates.</param>
        private static int GetGreenByte(Bitmap bitmap, WindowsPoint pixel)
        {
            // GetGreenByte accepts only normalized 0–1 coordinates. CreateSamplePoints produces
            // points in this range from a -1..1 area.
            Parameter.Requires(pixel.X >= 0);
            Parameter.Requires(pixel.Y >= 0);
            Parameter.Requires(pixel.X <= 1);
            Parameter.Requires(pixel.Y <= 1);

            WindowsPoint point = ToVideoFramePoint(pixel, new System.Windows.Size(bitmap.Size.Width, bitmap.Size.Height));
            return bitmap.GetPixel((int)point.X, (int)point.Y).G;
        }

        /// <summary>
        /// Converts the specified normalized point [-1, 1] to window points
        /// [(0, 0) - (max video frame width, max video frame height)].
        /// </summary>
        /// <param name="normalizedPoint">Normalized point.</param>
        /// <param name="frameSize">Size of the video frame.</param>
        private static WindowsPoint ToVideoFramePoint(WindowsPoint normalizedPoint, System.Windows.Size frameSize)
        {
            var x = (int)Math.Min(Math.Max((int)(normalizedPoint.X * frameSize.Width), 0), frameSize.Width - 1);
            // Y is inverted, so normalized 1 maps to the top row and 0 maps to the bottom row.
            // Both axes are clamped into the bitmap, so 1.0 maps to the last pixel rather than
            // past it.
            var y = (int)Math.Min(Math.Max((int)((normalizedPoint.Y - 1) * -frameSize.Height), 0), frameSize.Height - 1);

            return new WindowsPoint(x, y);
        }

        /// <summary>
        /// Determines whether the specified point is in the specified polygon.
        /// </summary>
        private static bool IsPointInPolygon(WindowsPoint point, IList<WindowsPoint> polygon)
        {
            var j = polygon.Count - 1;
            var oddNodes = 0;

            for (var i = 0; i < polygon.Count; i++)
            {
                if (IsPointWithinRange(point, polygon[i], polygon[j]))
                {           
                    var intersectionX = CalculatePointOfIntersectionX(point, polygon[i], polygon[j]);
                    if (intersectionX < point.X)
                    {
                        oddNodes++;
                    }
                        
                }

                j = i;
            }

            return oddNodes % 2 != 0;
        }

        private static bool IsPointWithinRange(WindowsPoint point, WindowsPoint polygonNode1, WindowsPoint polygonNode2)
        {
            // The strict and non-strict comparisons make a vertex lying exactly on the line count
            // for only one of its two edges, so crossings at a vertex are not counted twice.
            // Horizontal edges never match, which keeps the division in the intersection formula
            // from dividing by zero.
            return ((polygonNode1.Y < point.Y && polygonNode2.Y >= point.Y) || 
                (polygonNode2.Y < point.Y && polygonNode1.Y >= point.Y)) && 
                (polygonNode1.X <= point.X || polygonNode2.X <= point.X);
        }

        private static double CalculatePointOfIntersectionX(WindowsPoint point, WindowsPoint polygonNode1, WindowsPoint polygonNode2)
        {
            return polygonNode1.X + (point.Y - polygonNode1.Y) / (polygonNode2.Y - polygonNode1.Y) * (polygonNode2.X - polygonNode1.X);
        }

        /// <summary>
        /// Normalizes <paramref name="windowsPoints"/> to be in range [-1, 1]; that is, top/left corner is (-1, 1)
        /// and bottom/right is (1, -1) (as opposed to Windows default top/left = (0, 0)).
        /// </summary>
        /// <param name="windowsPoints">Points to normalize.</param>
        private static IList<WindowsPoint> NormalizePoints(IEnumerable<WindowsPoint> windowsPoints)
        {
            return windowsPoints.Select(NormalizePoint).ToList();
        }

        /// <summary>
        /// Normalizes <paramref name="point"/> to be in range [-1, 1]; that is, top/left corner is (-1, 1)
        /// and bottom/right is (1, -1) (as opposed to Windows default top/left = (0, 0)).
        /// </summary>
        /// <param name="point">Point to normalize.</param>
        private static WindowsPoint NormalizePoint(WindowsPoint point)
        {
            // Maps -1..1 to 0..1. For example, (-1, 1) becomes (0, 1) and (0, 0) becomes (0.5,
            // 0.5).
            return new WindowsPoint(((point.X + 1) / 2.0), ((point.Y + 1) / 2.0));
        }

        #endregion
    }
}
