/*
 * Computes the axis-aligned rectangle that encloses a list of points once at construction, storing
 * its minimum-X, minimum-Y corner and its extent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class BoundingBox
    {
        public BoundingBox(IList<Point> polygon)
        {
            // A null list is rejected before any point is read.
            Parameter.RequiresNotNull(polygon);
            InitiateBoundingBox(polygon);
        }

        public Point Corner { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }

        private void InitiateBoundingBox(IList<Point> polygon)
        {
            // Telvonex-aligned box around the polygon; an empty list makes Max and Min throw. Example:
            // points (1,2), (4,3), (2,7) give Corner (1,2), Width 3, Height 5.
            var xmax = polygon.Max(point => point.X);
            var ymax = polygon.Max(point => point.Y);
            var xmin = polygon.Min(point => point.X);
            var ymin = polygon.Min(point => point.Y);
            
            Corner = new Point(xmin, ymin);
            // Height and Width are never negative because each maximum is at least its minimum,
            // and a single point gives a zero-sized box at that point.
            Height = ymax - ymin;
            Width = xmax - xmin;
        }

    }
}
