/*
 * Maps a bool to the Enabled or Disabled resource string and back; any other input type, or a
 * string matching neither resource, returns Binding.DoNothing, so the target or source is left as
 * it is.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToEnabledDisabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool == false)
            {
                return Binding.DoNothing;
            }

            return (bool)value ? Resources.Enabled : Resources.Disabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string == false)
            {
                return Binding.DoNothing;
            }

            // The comparison is exact and ordinal against the current resource text, so a string
            // with other casing or from another language matches neither.
            if ((string)value == Resources.Enabled)
            {
                return true;
            }

            if ((string)value == Resources.Disabled)
            {
                return false;
            }

            return Binding.DoNothing;
        }
    }
}
