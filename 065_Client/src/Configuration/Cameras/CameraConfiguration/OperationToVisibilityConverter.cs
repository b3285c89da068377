/*
 * Shows the bound element when the bound value is non-null and collapses it, freeing its layout
 * space, when the value is null; only one-way binding is supported.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Cameras.CameraConfiguration;

internal class OperationToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is not null ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
