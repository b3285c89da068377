/*
 * Converts a binding value that holds an item count into a bool that is true only when the count
 * is positive. It supports one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public class CountToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int, or the unboxing throws. Counts of zero and below give
            // false.
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
