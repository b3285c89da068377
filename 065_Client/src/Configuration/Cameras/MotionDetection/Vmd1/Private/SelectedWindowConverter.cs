/*
 * Binding converter that returns true when a value is present and false for null. Converting back
 * throws NotSupportedException, so it suits one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
  internal class SelectedWindowConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value != null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
