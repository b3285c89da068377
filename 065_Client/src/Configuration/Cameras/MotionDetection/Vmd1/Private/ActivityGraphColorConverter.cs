/*
 * Chooses the activity graph's brush from two bound ints: red when the activity value (values[0])
 * reaches the sensitivity (values[1]), otherwise blue. Fewer than two values throws
 * ArgumentException, and both values must be boxed ints because they are cast directly.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    public class ActivityGraphColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
            {
                throw new ArgumentException("Should receive 2 arguments.");
            }

            if (values != null)
            {
                int value = (int)values[0];
                int sensitivity = (int)values[1];

                // The test includes equality: activity 40 with sensitivity 40 gives red, while 39
                // gives blue.
                if (value >= sensitivity)
                {
                    return Brushes.Red;
                }
            }

            return Brushes.Blue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
