/*
 * A WPF value converter that shows an element only in Lite license mode and collapses it in any
 * other mode; it works one way only.
 */
using System;
using System.Windows;
using WindowsClientApi.Video.Licensing;

namespace Client.Recording.WorkspaceRecordings.Export.Private
{
  public class LicenseVisibilityConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The value must be a boxed LicenseModeDto; a null or any other type makes this cast throw.
      var licenseMode = (LicenseModeDto)value;
      return licenseMode == LicenseModeDto.Lite ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
