namespace Client.Recordings.VideoRedaction
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Builds a dash pattern whose scale follows how fast the box moves between two keyframes: 80%
    /// dash, 20% gap.
    /// </summary>
    public class PointsToStrokeDashArrayConverter : IMultiValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 6)
            {
                return Binding.DoNothing;
            }

            // Not sure why, but the values sometimes become a double.Nan for a short period of time. This is a workaround to avoid getting an error. Still don't understand what is going on.
            if (values[0] is not double x0 || double.IsNaN(x0)
                || values[1] is not double x1 || double.IsNaN(x1)
                || values[2] is not double y0 || double.IsNaN(y0)
                || values[3] is not double y1 || double.IsNaN(y1))
            {
                return Binding.DoNothing;
            }

            if (values[4] is not DateTime time0 || values[5] is not DateTime time1)
            {
                return Binding.DoNothing;
            }

            var p = new Point(x0, y0);
            var q = new Point(x1, y1);
            var diff = p - q;

            var tDiff = time1 - time0;

            // Distance per second divided by 5. For example, points 100 apart over 2 seconds give
            // 10, so the dashes are 8 and the gaps 2. Equal times divide by zero, which yields
            // infinity, or NaN when the points also coincide.
            var dashLength = diff.Length / tDiff.TotalSeconds / 5;

            return new DoubleCollection(new List<double> { dashLength * 0.8, dashLength * 0.2 });
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
