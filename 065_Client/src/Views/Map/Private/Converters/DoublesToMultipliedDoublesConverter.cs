/*
 * Multiplies the two doubles of a multi-binding, returning Binding.DoNothing, which leaves the
 * target unchanged, when there are not exactly two values or either one is not a boxed double or
 * is NaN.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class DoublesToMultipliedDoublesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                return Binding.DoNothing;
            }

            double value1;

            // An int or a null fails the type test; infinities pass through.
            if (!(values[0] is double) || double.IsNaN(value1 = (double)values[0]))
            {
                return Binding.DoNothing;
            }

            double value2;

            if (!(values[1] is double) || double.IsNaN(value2 = (double)values[1]))
            {
                return Binding.DoNothing;
            }

            return value1 * value2;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotSupportedException();
        }
    }
}
