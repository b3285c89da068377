/*
 * A one-way WPF binding converter that collapses an element while the bound value is null and
 * shows it otherwise.
 */
namespace Admin.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts null values to <see cref="Visibility"/>.
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When the binding target is not a Visibility property, the converter returns
            // Binding.DoNothing, which leaves the target's current value unchanged.
            if (targetType != typeof(Visibility))
            {
                return Binding.DoNothing;
            }

            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, so only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
