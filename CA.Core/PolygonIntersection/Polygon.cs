using System.Collections.Generic;

namespace CA.Core.PolygonIntersection
{
    /// <summary>A closed polygon: its corners in order, the last joined to the first.</summary>
    public class Polygon
    {
        public Polygon(IList<Point> points)
        {
            Points = points;
        }

        public IList<Point> Points { get; }
    }
}
