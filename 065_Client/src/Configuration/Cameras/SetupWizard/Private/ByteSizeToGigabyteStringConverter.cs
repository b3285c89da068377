/*
 * One-way WPF converter that formats a byte count as text through
 * DataSizeToString.GetByteSizeText, accepting boxed int or long values only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CA.Core.Text;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class ByteSizeToGigabyteStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            if(value is int)
            {
                return DataSizeToString.GetByteSizeText((int)value);
            }
            
            if(value is long)
            {
                return DataSizeToString.GetByteSizeText((long)value);
            }

            // Any other type, such as a double or a string, yields Binding.DoNothing, so the bound
            // property keeps its current value.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back to a number is not supported; bindings using this converter must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
