/*
 * Multi-binding converter, usable inline in XAML, that combines three boolean inputs into one
 * visibility flag for the on-screen control overlay.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Views.Cameras.Private.Converters
{
    public class OnScreenControlOverlayMultiConvert : MarkupExtension, IMultiValueConverter
    {
        public OnScreenControlOverlayMultiConvert()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the target unchanged while any input is still unresolved or
            // the count is not exactly three.
            if (values == null || values.Length != 3 || values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // A bound null is treated as "don't show" rather than cast, which would throw.
            if (values.Any(value => value == null))
            {
                return false;
            }

            // && binds tighter than ||, so this is (a && b) || c. For example, false, true, true
            // gives true, and true, false, false gives false.
            return (bool) values[0] && (bool) values[1] || (bool) values[2];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
