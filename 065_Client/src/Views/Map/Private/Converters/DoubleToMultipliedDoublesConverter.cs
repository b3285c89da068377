/*
 * Multiplies a double binding value by a factor taken from the converter parameter, given either
 * as an invariant-culture string or as a double.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class DoubleToMultipliedDoublesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-double or NaN value, and a missing or unparsable parameter, all give
            // Binding.DoNothing, so the target keeps its current value.
            if (value is double doubleValue &&
                double.IsNaN(doubleValue) == false)
            {
                // The string is parsed with the invariant culture, so "0.5" always means one half;
                // a value of 4 then gives 2.
                if (parameter is string parameterString &&
                    double.TryParse(parameterString, NumberStyles.Number, CultureInfo.InvariantCulture, out double doubleParameter) &&
                    double.IsNaN(doubleParameter) == false)
                {
                    return doubleValue * doubleParameter;
                }

                if (parameter is double doubleParameterValue &&
                    double.IsNaN(doubleParameterValue) == false)
                {
                    return doubleValue * doubleParameterValue;
                }
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
