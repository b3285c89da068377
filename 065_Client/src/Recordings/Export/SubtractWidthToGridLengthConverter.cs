/*
 * Turns a numeric width into a pixel GridLength equal to value minus parameter, but never below
 * 20% of value.
 */
namespace Client.Recordings.Export
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class SubtractWidthToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both inputs are parsed with the invariant culture. Example: value 500 with parameter
            // 150 gives 350; with parameter 450 it gives max(50, 100) = 100.
            double firstOperator = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) - System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            double secondOperator = 0.2 * System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return new GridLength(Math.Max(firstOperator, secondOperator));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
