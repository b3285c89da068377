/*
 * Maps a selected index to a bool: null and -1 give false, any other int gives true. A non-int
 * value throws on unboxing, and the converter works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity
{
    public class ListIndexToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            return (int)value != -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("The convert back method is not supported.");
        }
    }
}
