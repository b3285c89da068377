/*
 * Decides whether two video frames differ inside the configured detection area by comparing green
 * channel values. On first use, the polygon is mapped from -1..1 to 0..1, and a grid over its
 * bounding box keeps the points inside it. CheckMotion samples every fourth of those points in
 * both frames. It stops as soon as enough of them have changed, or once too few remain to reach
 * that count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class SimpleMotionDetector : IMotionDetector
    {
        /// <summary>
        /// This is the sampling stride over the point list; the sensitivity is also divided by it.
        /// </summary>
        private const int ResolutionDenominator = 4;

        private const double PixelHeight = 0.00185185;
        private const double PixelWidth = 0.00104167;
        private readonly SmartSearchConfiguration smartSearchConfiguration;
        private readonly double pixelSensitivity;
        private readonly IList<Point> pixelsOfPolygon = new List<Point>();

        public SimpleMotionDetector(SmartSearchConfiguration smartSearchConfiguration)
        {
            Parameter.RequiresNotNull(smartSearchConfiguration, "smartSearchConfiguration");
            // The default sensitivity of 0.4 gives 0.1 here. That value serves both as the share
            // of 255 a green value must change by and as the share of sampled pixels that must
            // change.
            pixelSensitivity = (smartSearchConfiguration.Sensitivity/ResolutionDenominator);
            this.smartSearchConfiguration = smartSearchConfiguration;
        }

        public bool CheckMotion(Bitmap videoFrame1, Bitmap videoFrame2)
        {
            Parameter.RequiresNotNull(videoFrame1, "videoFrame1");
            Parameter.RequiresNotNull(videoFrame2, "videoFrame2");
            // The point list is built on first use and reused by later calls while it holds any
            // points.
            if (pixelsOfPolygon.Count == 0)
            {
                BuildDetectionPolygon();
            }
            var numberOfPixelsToCheck = pixelsOfPolygon.Count/ResolutionDenominator;
            var greenByteDifferenceThreshold = (int) (pixelSensitivity*byte.MaxValue);
            // For example, with 0.1 and 1000 polygon points there are 250 to check, each needs a
            // green difference of at least 25, and 25 changed pixels are needed.
            var numberOfPixelsNeededForMotion = (int)(pixelSensitivity*numberOfPixelsToCheck);
            var numberOfPixelsChecked = 0;
            var numberOfPixelsWithMotion = 0;
            for (var i = 0; i < pixelsOfPolygon.Count; i += ResolutionDenominator)
            {
                var pixel = pixelsOfPolygon[i];
                numberOfPixelsChecked++;
                var greenByteDifference = GetGreenByte(videoFrame1, pixel) - GetGreenByte(videoFrame2, pixel);
                if (Math.Abs(greenByteDifference) >= greenByteDifferenceThreshold && ++numberOfPixelsWithMotion >= numberOfPixelsNeededForMotion)
                {
                    return true;
                }
                var numberOfPixelsLeftToCheck = numberOfPixelsToCheck - numberOfPixelsChecked;
                // Returns false as soon as the unchecked pixels plus those already counted no
                // longer exceed the number needed.
                if (numberOfPixelsLeftToCheck  + numberOfPixelsWithMotion <= numberOfPixelsNeededForMotion)
                {
                    return false;
                }
            }
            return false;
        }

        private static int GetGreenByte(Bitmap bitmap, Point pixel)
        {
            Parameter.Requires(pixel.X >= 0);
            Parameter.Requires(pixel.Y >= 0);
            Parameter.Requires(pixel.X <= 1);
            Parameter.Requires(pixel.Y <= 1);
            var videoFramePoint = ToVideoFramePoint(pixel, bitmap.Size);
            return bitmap.GetPixel(videoFramePoint.X, videoFramePoint.Y).G;
        }

        private void BuildDetectionPolygon()
        {
            var normalizedPoints = NormalizePoints(smartSearchConfiguration.DetectionArea);
            var boundingBox = smartSearchConfiguration.BoundingBox;
            var bottomLeftCorner = NormalizePoint(boundingBox.Corner);
            // Corner plus width and height gives the opposite corner. Both corners are normalized
            // like the polygon, so the grid and the polygon share one range.
            var topRightCorner = NormalizePoint(new Point(boundingBox.Corner.X + boundingBox.Width, boundingBox.Corner.Y + boundingBox.Height));
            for (var y = bottomLeftCorner.Y; y < topRightCorner.Y; y += PixelHeight)
            {
                for (var x = bottomLeftCorner.X; x < topRightCorner.X; x += PixelWidth)
                {
                    var point = new Point(x, y);
                    if (IsPointInPolygon(point, normalizedPoints))
                    {
                        pixelsOfPolygon.Add(point);
                    }
                }
            }
        }

        private static bool IsPointInPolygon(Point point, IList<Point> polygon)
        {
            // Ray casting counts the polygon edges that cross the horizontal line through the
            // point to its left; an odd count means inside. j trails i, so the first edge runs
            // from the last node to the first.
            var j = polygon.Count - 1;
            var numberOfNodesLeft = 0;
            for (var i = 0; i < polygon.Count; i++)
            {
                if (IsPointWithinRange(point, polygon[i], polygon[j]))
                {
                    var pointOfIntersectionX = CalculatePointOfIntersectionX(point, polygon[i], polygon[j]);
                    if (pointOfIntersectionX < point.X)
                    {
                        numberOfNodesLeft++;
                    }
                }
                j = i;
            }
            return numberOfNodesLeft%2 != 0;
        }

        private static bool IsPointWithinRange(Point point, Point polygonNode1, Point polygonNode2)
        {
            // One endpoint must lie strictly below the point's y and the other at or above it, so
            // a vertex on the line is counted once and horizontal edges are skipped. Edges with
            // both ends to the right of the point are skipped too.
            return ((polygonNode1.Y < point.Y && polygonNode2.Y >= point.Y) || (polygonNode2.Y < point.Y && polygonNode1.Y >= point.Y)) && (polygonNode1.X <= point.X || polygonNode2.X <= point.X);
        }

        private static double CalculatePointOfIntersectionX(Point point, Point polygonNode1, Point polygonNode2)
        {
            return polygonNode1.X + (point.Y - polygonNode1.Y) / (polygonNode2.Y - polygonNode1.Y) *
                   (polygonNode2.X - polygonNode1.X);
        }

        private static IList<Point> NormalizePoints(IEnumerable<Point> windowsPoints)
        {
            return windowsPoints.Select(NormalizePoint).ToList();
        }

        private static Point NormalizePoint(Point point)
        {
            // Maps -1..1 to 0..1; for example, -0.5 becomes 0.25.
            return new Point((point.X + 1) / 2, (point.Y + 1) / 2);
        }

        private static System.Drawing.Point ToVideoFramePoint(Point normalizedPoint, Size frameSize)
        {
            var x = Math.Min(Math.Max((int)(normalizedPoint.X * frameSize.Width), 0), frameSize.Width - 1);
            // Normalized y is flipped into a row counted from the top, and both results are
            // clamped into the frame. In a 1920 by 1080 frame, (0.5, 0.25) maps to column 960, row
            // 810, and y = 0 clamps to row 1079.
            var y = Math.Min(Math.Max((int)(((normalizedPoint.Y - 1) * -frameSize.Height)), 0), frameSize.Height - 1);
            return new System.Drawing.Point(x, y);
        }
    }
}
