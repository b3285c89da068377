/*
 * Computes the outer radius of a coverage area from its range, the size of a device pixel and the
 * area's width, so that the radius never falls below the width plus 8.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class CoverageAreaRangeToOuterRadiusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All three values must be present and set; each must also be a boxed double, or the
            // casts below throw.
            if (values.Count() != 3 || values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            double coverageAreaRange = (double)values[0];
            double devicePixelSize = (double)values[1];
            double coverageAreaWidth = (double)values[2];

            // For example, a range of 10 at a pixel size of 2 gives 20, and a width of 16 then
            // gives Max(20, 24) = 24.
            double outerRadius = coverageAreaRange * devicePixelSize;

            // Because of width hardcoded to 8 these values need to be Max(..)
            return Math.Max(outerRadius, coverageAreaWidth + 8);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
