/*
 * Computes the axis-aligned rectangle around a list of points at construction, using four LINQ
 * min/max scans over the points, and exposes it through settable properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;

namespace Client.SmartSearch
{
    /// <summary>
    /// Telvonex-aligned rectangle enclosing a polygon, kept as its minimum corner plus width and
    /// height.
    /// </summary>
    public class BoundingBox
    {
        public BoundingBox(IList<Point> polygon)
        {
            Parameter.RequiresNotNull(polygon);
            this.InitiateBoundingBox(polygon);
        }

        public Point Corner { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        /// <summary>
        /// Example: points (1,5), (4,2) and (3,8) give Corner (1,2), Width 4-1 = 3 and Height 8-2 =
        /// 6. An empty list makes Enumerable.Max throw InvalidOperationException.
        /// </summary>
        private void InitiateBoundingBox(IList<Point> polygon)
        {
            var xMax = polygon.Max(point => point.X);
            var yMax = polygon.Max(point => point.Y);
            var xMin = polygon.Min(point => point.X);
            var yMin = polygon.Min(point => point.Y);

            this.Corner = new Point(xMin, yMin);
            this.Height = yMax - yMin;
            this.Width = xMax - xMin;
        }
    }
}
