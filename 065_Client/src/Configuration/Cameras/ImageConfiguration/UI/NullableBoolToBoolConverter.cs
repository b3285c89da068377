/*
 * Maps a nullable bool to a plain bool for binding, with null becoming false, and returns the
 * value back as bool? unchanged.
 */
using System;
using System.Windows.Data;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  public class NullableBoolToBoolConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null)
        return false;

      return ((bool?)value).Value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return (bool?)value;
    }
  }
}
