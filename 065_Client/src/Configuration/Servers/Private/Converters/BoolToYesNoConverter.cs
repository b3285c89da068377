/*
 * Turns a bool into the localized Yes or No resource string for WPF bindings, and maps those two
 * strings back to true or false. Any other value returns Binding.DoNothing, which leaves the
 * binding target or source unchanged.
 */
using System;
using System.Windows.Data;

namespace Client.Configuration.Servers.Private.Converters
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool))
            {
                return Binding.DoNothing;
            }

            return (bool)value ? Client.Properties.Resources.Yes : Client.Properties.Resources.No;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string resourceString))
            {
                return Binding.DoNothing;
            }

            // Exact, case-sensitive comparison with the current resource text, so a differently
            // cased reply is ignored.
            if (resourceString == Client.Properties.Resources.Yes)
            {
                return true;
            }

            if (resourceString == Client.Properties.Resources.No)
            {
                return false;
            }

            return Binding.DoNothing;
        }
    }
}
