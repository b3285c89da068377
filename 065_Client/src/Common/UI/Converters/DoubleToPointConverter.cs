using System.Collections.Generic;
using System.Windows;

namespace Client.Common.UI.Converters
{
    /// <summary>
    /// Turns a flat list of x, y fractions (0..1) into points on a surface of the given size.
    /// </summary>
    public static class DoubleToPointConverter
    {
        /// <summary>
        /// A last x without its y is dropped.
        /// </summary>
        public static List<Point> ConvertDoubleListToPoints(IList<double> values, double width, double height)
        {
            var points = new List<Point>();
            for (int i = 0; i + 1 < values.Count; i += 2)
            {
                points.Add(new Point(values[i] * width, values[i + 1] * height));
            }

            return points;
        }
    }
}
