/*
 * A WPF multi-binding converter. It picks a label from values[1] when the state in values[0] is
 * Open, and from values[2] when it is Closed. Any other state yields an empty string, and a null
 * array yields null. Converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.UI;

public class IOStateTypeConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values != null)
        {
            string empty = string.Empty;
            // The unboxing casts throw if values[0] isn't an IOState or the chosen label isn't a
            // string.
            if ((IOState)values[0] == IOState.Open)
            {
                return (string)values[1];
            }
            if ((IOState)values[0] == IOState.Closed)
            {
                return (string)values[2];
            }
            return empty;
        }
        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException("The method or operation is not implemented.");
    }
}
