/*
 * Turns an NtpSourceType into its localized display text for one-way bindings. Static and DHCP map
 * to their resource strings, while null, a non-enum value or any other member gives an empty
 * string, and converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Configuration.Devices.Time.Converters
{
    public class NtpSourceTypeEnumToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is NtpSourceType source))
            {
                return string.Empty;
            }

            return source switch
            {
                NtpSourceType.Static => Resources.NtpSourceType_Static,
                NtpSourceType.DHCP => Resources.NtpSourceType_DHCP,
                _ => string.Empty
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
