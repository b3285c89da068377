namespace CA.Core.PolygonIntersection
{
    public interface IPolygonClipper
    {
        /// <summary>The area the polygon encloses (always positive, whichever way its corners run).</summary>
        double GetArea(Polygon polygon);
    }
}
