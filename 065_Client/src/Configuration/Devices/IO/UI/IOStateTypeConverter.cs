using System;
using System.Windows.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// This class is used by StateTextBlock on I/O monitoring dialog
    /// </summary>
    public class IOStateTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts to display type on I/O monitoring dialog
        /// </summary>
        /// <param name="values">List of values received from different sources related to the selected I/O</param>
        /// <param name="targetType">TextBlock</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects values[0] as IOStateDto, values[1] as the inactive name and values[2] as the
            // active name; the casts throw if the binding order or types differ.
            if (values != null)
            {
                var returnValue = string.Empty;

                var state = (IOStateDto) values[0];

                // Only Active and Inactive map to a name; any other state shows an empty string,
                // not null.
                switch (state)
                {
                    case IOStateDto.Active:
                        returnValue = (string) values[2];
                        break;
                    case IOStateDto.Inactive:
                        returnValue = (string) values[1];
                        break;
                }

                return returnValue;
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
