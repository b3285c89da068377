/*
 * Turns two bound widths and a right-to-left flag into the horizontal offset at which a context
 * menu opens; conversion is one-way.
 */
using System;
using System.Windows;

namespace Client.Common.UI.Converters
{
  /// <summary>
  /// Determines the horizontal offset for a context menu to open.
  /// </summary>
  public class ContextMenuHorizontalOffsetConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Expects at least three values, two doubles then a bool; any other type leaves the binding
      // unset.
      if (!(values[0] is double) || !(values[1] is double) || !(values[2] is bool))
      {
        return DependencyProperty.UnsetValue;
      }

      var rightToLeft = (bool)values[2];

      // Left-to-right subtracts the second width from the first, so 200 and 80 give 120;
      // right-to-left uses the first value unchanged.
      if (!rightToLeft)
      {
        return (double)values[0] - (double)values[1];
      }

      return (double)values[0];
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
