using System;

namespace CA.Core.PolygonIntersection
{
    public class PolygonClipper : IPolygonClipper
    {
        public double GetArea(Polygon polygon)
        {
            // shoelace formula
            var points = polygon.Points;
            double sum = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var current = points[i];
                var next = points[(i + 1) % points.Count];
                sum += current.X * next.Y - next.X * current.Y;
            }

            return Math.Abs(sum) / 2.0;
        }
    }
}
