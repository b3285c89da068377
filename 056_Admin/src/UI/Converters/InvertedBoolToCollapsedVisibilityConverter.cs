/*
 * A one-way WPF binding converter that collapses an element for true and shows it for false, the
 * reverse of the plain bool converter.
 */
namespace Admin.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts boolean values to <see cref="Visibility"/>.
    /// </summary>
    public class InvertedBoolToCollapsedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in the plain converter, a null or non-bool value makes this cast throw.
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws unconditionally, so the converter works only in one-way bindings.
            throw new NotSupportedException();
        }
    }
}
