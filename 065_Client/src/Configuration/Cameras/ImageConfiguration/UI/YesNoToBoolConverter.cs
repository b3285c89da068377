/*
 * Converts the strings "yes" and "no" to true and false and back; any other input returns
 * Binding.DoNothing, which leaves the binding target unchanged.
 */
using System;
using System.Windows.Data;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  [ValueConversion(typeof(bool), typeof(string))]
  public class YesNoToBoolConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var strValue = value as string;
      if (strValue == null)
      {
        return Binding.DoNothing;
      }
      // The comparison is exact and case-sensitive, so "Yes" or " yes" also give DoNothing.
      if (strValue == "yes")
      {
        return true;
      }
      if (strValue == "no")
      {
        return false;
      }
      return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null and every non-bool value give DoNothing, so the source keeps its current string.
      if (value == null || !(value is bool))
      {
        return Binding.DoNothing;
      }
      if (!((bool)value))
      {
        return "no";
      }
      return "yes";
    }
  }
}
