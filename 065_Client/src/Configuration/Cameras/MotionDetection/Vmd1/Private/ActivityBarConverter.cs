/*
 * Turns an int activity level into a Thickness for the activity bar: top margin 100 minus the
 * value, bottom margin the value. For example, 30 gives Thickness(0, 70, 0, 30). A null value
 * throws ArgumentException, and converting back is unsupported.
 */
using System;
using System.Windows.Data;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    class ActivityBarConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentException("The value is null.");
            }

            return new System.Windows.Thickness(0, 100 - (int)value, 0, (int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion
    }
}
