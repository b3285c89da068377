/*
 * Picks the activity graph colour: red when the measured object size reaches the sensitivity
 * threshold, blue otherwise, with no reverse conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
    public class ActivityGraphColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                throw new ArgumentException("Should receive 2 arguments.");

            if (values != null)
            {
                // Binding order matters here: values[0] is the object size and values[1] the
                // sensitivity, and each is unboxed as an int.
                var sensitivity = (int)values[1];
                var objectSize = (int)values[0];

                // Equal counts as reaching the threshold: size 5 with sensitivity 5 gives red,
                // while size 4 gives blue.
                if (objectSize >= sensitivity)
                {
                    return Brushes.Red;
                }
            }

            return Brushes.Blue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
