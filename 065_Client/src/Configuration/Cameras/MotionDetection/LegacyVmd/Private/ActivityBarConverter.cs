/*
 * Turns an integer activity level into a Thickness that splits a fixed height of 100 between top
 * and bottom, so a bar grows upward as the value rises; there is no reverse conversion.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
    internal class ActivityBarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentException("The value is null.");

            // Top and bottom always add up to 100: a value of 30 gives Thickness(0, 70, 0, 30).
            return new Thickness(0, 100 - (int) value, 0, (int) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
