/*
 * Centers a tool tip over its placement target by turning the bound target width and tool tip
 * width into a horizontal offset; conversion is one-way.
 */
using System;
using System.Linq;
using System.Windows;

namespace Client.Common.UI.Converters
{
  public class CenterToolTipConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // An unset input gives NaN rather than an offset.
      if (values == null || values.FirstOrDefault(v => v == DependencyProperty.UnsetValue) != null)
      {
        return double.NaN;
      }

      var placementTargetWidth = (double)values[0];
      var toolTipWidth = (double)values[1];
      var rightToLeft = SystemParameters.MenuDropAlignment;

      // The offset is half the width difference: a target of 100 and a tool tip of 60 give 20,
      // which is negated to -20 when the system menu drop alignment is true.
      return rightToLeft
        ? -(placementTargetWidth / 2 - toolTipWidth / 2)
        : placementTargetWidth / 2 - toolTipWidth / 2;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
