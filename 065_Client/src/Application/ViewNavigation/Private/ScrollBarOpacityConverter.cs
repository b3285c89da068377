/*
 * Turns a scroll viewer's extent height and viewport height into a scroll bar opacity: 0.2 when
 * the content fits exactly, 1.0 otherwise.
 */
namespace Client.Application.ViewNavigation.Private
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class ScrollBarOpacityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A value count other than two, or any null or unset value, leaves the target
            // unchanged through Binding.DoNothing.
            bool hasAnyUnaccessibleProperty = values.Length != 2 || values.Any(value => value == null || value == DependencyProperty.UnsetValue);
            if (hasAnyUnaccessibleProperty)
            {
                return Binding.DoNothing;
            }

            // Both values must be boxed doubles; any other type throws when unboxed.
            var extentHeight = (double)values[0];
            var viewportHeight = (double)values[1];

            // This is an exact comparison: heights of 300 and 300 give 0.2, while 300 and 299.5
            // give 1.0.
            bool isFullHeight = extentHeight == viewportHeight;
            return isFullHeight ? 0.2 : 1.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are served; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
