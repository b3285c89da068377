/*
 * Maps a multi-binding of booleans to a visibility that is visible only when every value is true;
 * conversion is one-way.
 */
using System;
using System.Linq;
using System.Windows;

namespace Client.Common.UI.Converters
{
  public class MultiBooleanToVisibilityConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null, empty, unset or non-boolean input returns DoNothing, so the target keeps its current
      // value.
      if (values == null ||
          values.Length == 0 ||
          values.Any(value => value == DependencyProperty.UnsetValue) ||
          values.Any(value => !(value is bool)))
      {
        return System.Windows.Data.Binding.DoNothing;
      }

      // Collapsed is the default, so a single false among three values is enough to hide the
      // element.
      var returnValue = Visibility.Collapsed;

      if (values.All(v => (bool)v))
      {
        returnValue = Visibility.Visible;
      }

      return returnValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
