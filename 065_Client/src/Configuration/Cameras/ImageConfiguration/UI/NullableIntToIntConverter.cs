/*
 * WPF converter for nullable integer settings: null leaves the target untouched through
 * Binding.DoNothing, any other value is unwrapped to int, and edits return as int?.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  public class NullableIntToIntConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return Binding.DoNothing;
      return ((int?)value).Value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return (int?)value;
    }
  }
}
