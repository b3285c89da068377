/*
 * Computes, once and at construction, the axis-aligned rectangle that encloses a list of points
 * from the minimum and maximum X and Y.
 */
using static Telvonex.Core.Contracts.Parameter;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Client.Recordings.SmartSearch
{
    /// <summary>
    /// Telvonex-aligned rectangle enclosing a polygon; e.g. points (1, 5) and (4, 2) give Corner
    /// (1, 2), Width 3 and Height 3.
    /// </summary>
    public class BoundingBox
    {
        public Point Corner { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public BoundingBox(IList<Point> polygon)
        {
            RequiresNotNull(polygon);

            InitiateBoundingBox(polygon);
        }

        private void InitiateBoundingBox(IList<Point> polygon)
        {
            // Enumerable.Max throws InvalidOperationException on an empty list, so an empty
            // polygon makes construction fail. A single point gives Width and Height 0.
            var maxX = polygon.Max(point => point.X);
            var maxY = polygon.Max(point => point.Y);
            var minX = polygon.Min(point => point.X);
            var minY = polygon.Min(point => point.Y);

            Corner = new Point(minX, minY);
            Height = maxY - minY;
            Width = maxX - minX;
        }
    }
}
