/*
 * One-way binding converter that collapses an element when the bound string is null or empty and
 * shows it otherwise; a whitespace-only string counts as visible. Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional
{
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a string or null, since it is cast directly.
            var stringValue = (string)value;
            return string.IsNullOrEmpty(stringValue)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
