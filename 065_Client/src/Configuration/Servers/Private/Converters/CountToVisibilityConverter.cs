/*
 * Shows an element only when a bound int count is above zero. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Servers.Private.Converters
{
    public class CountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws for null or any non-int value, including a long.
            var count = (int)value;

            return count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
