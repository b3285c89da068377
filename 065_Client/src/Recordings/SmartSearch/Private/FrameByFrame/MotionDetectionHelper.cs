/*
 * Does the pixel work of the motion search in normalized coordinates. CreateSamplePoints turns the
 * configured detection polygon into a grid of points inside it, once per session. CheckMotion
 * compares the green channel of two frames at every fourth sample point and checks whether the
 * changed points span a large enough box. GetBitmap copies a WPF bitmap into a GDI+ Bitmap so that
 * pixels can be read with GetPixel.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Client.Recordings.SmartSearch.Private.FrameByFrame
{
    internal static class MotionDetectionHelper
    {
        private const int ResolutionDenominator = 4;

        private const double PixelHeight = 0.00185185;
        private const double PixelWidth = 0.00104167;

        public static Bitmap GetBitmap(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
            {
                return null;
            }

            // The returned bitmap belongs to the caller, who disposes it.
            var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, PixelFormat.Format32bppPArgb);
            var data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);

            // Int32Rect.Empty copies the whole source into the locked buffer, using the bitmap's
            // own stride and height for the buffer size.
            bitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);

            return bitmap;
        }

        public static IList<System.Windows.Point> CreateSamplePoints(SmartSearchConfiguration configuration)
        {
            var points = new List<System.Windows.Point>();
            var normalizedPoints = NormalizePoints(configuration.DetectionArea);
            // The grid covers the polygon's bounding box, stepping by PixelWidth and PixelHeight;
            // IsPointInPolygon drops the points outside the polygon itself.
            var bb = new BoundingBox(configuration.DetectionArea.ToList());
            var startPoint = NormalizePoint(bb.Corner);
            var endPoint = NormalizePoint(new System.Windows.Point(bb.Corner.X + bb.Width, bb.Corner.Y + bb.Height));

            for (var h = startPoint.Y; h < endPoint.Y; h += PixelHeight)
            {
                for (var w = startPoint.X; w < endPoint.X; w += PixelWidth)
                {
                    var point = new System.Windows.Point(w, h);

                    if (IsPointInPolygon(point, normalizedPoints))
                    {
                        points.Add(point);
                    }
                }
            }

            return points;
        }

        public static bool CheckMotion(Bitmap videoFrame1, Bitmap videoFrame2, SmartSearchConfiguration configuration, IList<System.Windows.Point> samplePoints, bool hadMotion)
        {
            if (videoFrame1 == null || videoFrame2 == null || samplePoints.Count <= 0)
            {
                return false;
            }

            var denominator = samplePoints.Count / ResolutionDenominator;

            var minWidth = configuration.MinimumWidth / 100D;
            var minHeight = configuration.MinimumHeight / 100D;
            var minArea = minWidth * minHeight;
            var normalizedPoints = NormalizePoints(configuration.DetectionArea);
            var bb = new BoundingBox(normalizedPoints);
            var selectedArea = bb.Width * bb.Height;
            // The changed-point threshold is half the required area relative to the polygon's
            // bounding box, clamped to 1%..30% of the compared points. Example: 400 sample points
            // give 100 compared points. A 10% by 10% minimum gives an area of 0.01, and a 0.5 by
            // 0.5 box gives 0.01/0.25*0.5 = 0.02, so the cutoff is 2.
            var denominatorCutoff = (int)(Math.Min(Math.Max(minArea / selectedArea * 0.5, 0.01), 0.3) * denominator);

            var tmpSum = 0;
            var changedPixels = 0;
            var minX = 1D;
            var maxX = 0D;
            var minY = 1D;
            var maxY = 0D;

            for (var i = 0; i < samplePoints.Count; i += ResolutionDenominator)
            {
                var point = samplePoints[i];
                // A point counts as changed when its green value differs by 20 or more; the
                // changed points' extremes grow a bounding box.
                if (Math.Abs(GetGreenByte(videoFrame1, point) - GetGreenByte(videoFrame2, point)) >= 20)
                {
                    changedPixels++;
                    minX = minX <= point.X ? minX : point.X;
                    minY = minY <= point.Y ? minY : point.Y;
                    maxX = maxX >= point.X ? maxX : point.X;
                    maxY = maxY >= point.Y ? maxY : point.Y;
                }

                // Rejects the frame pair early once the points not yet counted plus those changed
                // so far can no longer exceed the cutoff.
                if (denominator - tmpSum + changedPixels <= denominatorCutoff)
                {
                    return false;
                }

                tmpSum++;
            }

            // An ongoing motion needs only a quarter of the minimum width and height to continue;
            // the cutoff above still uses the full values.
            if (hadMotion)
            {
                minWidth *= 0.25;
                minHeight *= 0.25;
            }

            // With no changed point, minX stays 1 and maxX stays 0, so the width is negative and
            // the check fails.
            return (maxX - minX >= minWidth && maxY - minY >= minHeight);
        }

        private static int GetGreenByte(Bitmap bitmap, System.Windows.Point pixel)
        {
            Parameter.Requires(pixel.X >= 0);
            Parameter.Requires(pixel.Y >= 0);
            Parameter.Requires(pixel.X <= 1);
            Parameter.Requires(pixel.Y <= 1);

            var point = ToVideoFramePoint(pixel, new System.Windows.Size(bitmap.Size.Width, bitmap.Size.Height));

            return bitmap.GetPixel((int)point.X, (int)point.Y).G;
        }

        private static System.Windows.Point ToVideoFramePoint(System.Windows.Point normalizedPoint, System.Windows.Size frameSize)
        {
            var x = Math.Min(Math.Max((int)(normalizedPoint.X * frameSize.Width), 0), frameSize.Width);
            // Y is flipped: normalized y 1 maps to row 0, and y 0.5 in a frame 1080 pixels high
            // maps to row 540.
            var y = Math.Min(Math.Max((int)((normalizedPoint.Y - 1) * -frameSize.Height), 0), frameSize.Height);

            return new System.Windows.Point(x, y);
        }

        private static bool IsPointInPolygon(System.Windows.Point point, IList<System.Windows.Point> polygon)
        {
            // Uses ray casting with the even-odd rule. pointCount trails i and starts at the last
            // vertex, so the first edge checked closes the polygon.
            var pointCount = polygon.Count - 1;
            var intersect = 0;

            for (var i = 0; i < polygon.Count; i++)
            {
                if (IsPointWithinRange(point, polygon[i], polygon[pointCount]) && CalculatePointOfIntersectionX(point, polygon[i], polygon[pointCount]) < point.X)
                {
                    ++intersect;
                }

                pointCount = i;
            }

            return (intersect % 2) != 0;
        }

        private static bool IsPointWithinRange(System.Windows.Point point, System.Windows.Point polygonNode1, System.Windows.Point polygonNode2)
        {
            // Needs one endpoint with a smaller Y and one at or above it. A shared vertex is then
            // counted once, horizontal edges never qualify, and the divisor in
            // CalculatePointOfIntersectionX is never zero.
            return ((polygonNode1.Y < point.Y && polygonNode2.Y >= point.Y) || (polygonNode2.Y < point.Y && polygonNode1.Y >= point.Y))
                   && (polygonNode1.X <= point.X || polygonNode2.X <= point.X);
        }

        private static double CalculatePointOfIntersectionX(System.Windows.Point point, System.Windows.Point polygonNode1, System.Windows.Point polygonNode2)
        {
            return polygonNode1.X + (point.Y - polygonNode1.Y) / (polygonNode2.Y - polygonNode1.Y) * (polygonNode2.X - polygonNode1.X);
        }

        private static IList<System.Windows.Point> NormalizePoints(IEnumerable<System.Windows.Point> windowsPoints)
        {
            return windowsPoints.Select(NormalizePoint).ToList();
        }

        private static System.Windows.Point NormalizePoint(System.Windows.Point point)
        {
            // Maps -1..1 to 0..1: -1 becomes 0, 0 becomes 0.5 and 1 becomes 1.
            return new System.Windows.Point((point.X + 1) / 2D, (point.Y + 1) / 2D);
        }
    }
}
