/*
 * Formats a bound server count as a localized label. It uses a singular resource for exactly one
 * server and a formatted plural resource otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CA.Core.Properties;
using Client.Properties;

namespace Client.Configuration.Servers.Private.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    public class ServerCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Accepts any value convertible to int, so the string "3" works. A null value
                // becomes 0 and takes the plural branch.
                var count = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);

                if (count == 1)
                {
                    return Client.Properties.Resources.ServerCount_OneServer;
                }

                // Zero and negative counts also take this plural path.
                return Client.Properties.Resources.ServerCount_Servers.FormatUI(count);
            }
            catch (FormatException)
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
