using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Client.Themes.Private
{
  /// <summary>
  /// Converter for calculating the overflow indicator width. 
  /// Takes two parameters, expects double. Extracts the smallest value and subtract 2 pixels 
  /// for getting the desired overlap.
  /// </summary>
  public class MinConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Any other number of bound values leaves the target unchanged.
      if(values.Count() != 2)
        return Binding.DoNothing;

      // Both values must be boxed doubles, otherwise the cast throws.
      var lengthTotal = (double)values[0];
      var lengthShortened = (double)values[1];

      // Smaller length minus the 2 pixel overlap, floored at 0: (120, 80) gives 78, and (1, 5)
      // gives 0.
      return Math.Max(Math.Min(lengthTotal, lengthShortened) - 2, 0);     
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
