/*
 * Converts between a bound NtpHostnameSource and a per-option boolean, with the option given as
 * the converter parameter. The option reads true only when the bound value is that same option,
 * and a true coming back writes that option to the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Devices.Time.Converters
{
    public class NtpHostnameSourceToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is NtpHostnameSource expectedValue))
            {
                return false;
            }

            if (!(value is NtpHostnameSource ntpHostnameSource))
            {
                return false;
            }
            return ntpHostnameSource == expectedValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(!(parameter is NtpHostnameSource expectedValue))
            {
                return Binding.DoNothing;
            }

            if(!(value is bool check))
            {
                return Binding.DoNothing;
            }

            // A false value returns Binding.DoNothing, so only a true can change the source. For
            // example, with parameter Manual, true yields Manual, and false leaves the source as
            // it was.
            if(!check)
            {
                return Binding.DoNothing;
            }

            return expectedValue;
        }
    }
}
