/*
 * Multiplies a height by a zoom factor, then optionally divides the result by a parameter; a
 * non-positive product is clamped to a small positive height.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class HeightToDoubleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two non-NaN doubles are required; anything else leaves the target unchanged.
            if (values == null ||
                values.Length != 2 ||
                values[0] is double doubleValue == false ||
                double.IsNaN(doubleValue) ||
                values[1] is double zoomValue == false ||
                double.IsNaN(zoomValue))
            {
                return Binding.DoNothing;
            }

            double height = doubleValue * zoomValue;

            // A product of zero or less returns 0.1 before any parameter is applied, so the result
            // is never zero or negative.
            if (height <= 0)
            {
                return 0.1;
            }

            // A parameter given as a string is parsed with the invariant culture; one given as a
            // double is used directly.
            if (parameter is string parameterString &&
                double.TryParse(parameterString, NumberStyles.Number, CultureInfo.InvariantCulture, out double doubleParameter) &&
                double.IsNaN(doubleParameter) == false)
            {
                // For example, a height of 50 at a zoom of 2 gives 100, and a parameter of "4"
                // then gives 25.
                return height / doubleParameter;
            }

            if (parameter is double doubleParameterValue &&
                double.IsNaN(doubleParameterValue) == false)
            {
                return height / doubleParameterValue;
            }

            // With no usable parameter, the zoomed height is returned as it is.
            return height;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
