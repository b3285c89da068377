/*
 * WPF converter that maps a bool to a width: true gives automatic width, false collapses the
 * element to zero, null leaves the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class BoolToWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            // A non-null value that is not a bool throws InvalidCastException here.
            var isVisible = (bool)value;

            if (isVisible)
            {
                // In WPF a NaN width means Auto, so the element sizes to its content.
                return double.NaN;
            }
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
