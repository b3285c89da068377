/*
 * Rejects a motion search whose detection polygon is too small. Validate compares the polygon
 * area, computed by the injected clipper, with the area of its bounding box, and passes only when
 * the ratio exceeds 1 percent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core.PolygonIntersection;
using Client.SmartSearch;
using Point = CA.Core.PolygonIntersection.Point;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    internal class SearchParameterValidator : ISearchParameterValidator
    {
        private const double Threshold = 0.01;
        private const double MinBoundingBoxSize = 0.2;
        private readonly IPolygonClipper polygonClipper;

        public SearchParameterValidator(IPolygonClipper polygonClipper)
        {
            this.polygonClipper = polygonClipper;
        }

        public bool Validate(MotionSearchParameters searchParameters)
        {
            var polygon = ToPolygon(searchParameters.SmartSearchConfiguration.DetectionArea);
            var polygonArea = polygonClipper.GetArea(polygon);
            var boundingBoxArea = CalculateBoundingBoxArea(searchParameters.SmartSearchConfiguration.BoundingBox);
            var coverageRatio = polygonArea/boundingBoxArea;
            return coverageRatio > Threshold;
        }

        private static Polygon ToPolygon(IEnumerable<System.Windows.Point> points)
        {
            return new Polygon(points.Select(p => new Point(p.X, p.Y)).ToList());
        }

        private static double CalculateBoundingBoxArea(BoundingBox boundingBox)
        {
            // Each side is floored at 0.2, so a thin box never yields a zero divisor. For example,
            // a 0.1 by 0.5 box counts as 0.2 * 0.5 = 0.1, so the polygon needs an area above
            // 0.001.
            return (Math.Max(boundingBox.Height, MinBoundingBoxSize)
                    *Math.Max(boundingBox.Width, MinBoundingBoxSize));
        }
    }
}
