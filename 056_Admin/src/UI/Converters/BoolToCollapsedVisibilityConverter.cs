/*
 * A one-way WPF binding converter that shows an element for true and collapses it for false.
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
    public class BoolToCollapsedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the value is null or is not a bool.
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws unconditionally, so the converter can only be used in one-way bindings.
            throw new NotSupportedException();
        }
    }
}
