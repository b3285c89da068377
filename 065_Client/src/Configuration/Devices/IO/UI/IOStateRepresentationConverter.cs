/*
 * One-way WPF converter that turns an IOStateRepresentation into its port's plain state text,
 * using the port's own Active and Inactive labels. It returns null for any other input or when no
 * port is attached.
 */
using System;
using System.Windows.Data;

namespace Client.Configuration.Devices.IO.UI
{
    internal class IOStateRepresentationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var input = value as IOStateRepresentation;

            if (input == null)
            {
                return null;
            }

            if (input.Port == null)
            {
                return null;
            }

            return input.Port.GetStateAsPlainString(input.State);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
