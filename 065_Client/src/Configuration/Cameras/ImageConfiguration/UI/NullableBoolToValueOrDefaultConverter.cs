/*
 * WPF binding converter that shows a null boolean as false, so unset flags render unchecked, and
 * passes the control's value back unchanged.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  public class NullableBoolToValueOrDefaultConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value ?? false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }
  }
}
