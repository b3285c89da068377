/*
 * Negates a bound boolean in both binding directions, and can be written inline in XAML as a
 * markup extension because ProvideValue returns the instance itself.
 */
namespace ServiceControl.UI.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class BoolInverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? defaultValue = null;
            // A string parameter gives the result for a null value, e.g. "False" yields false; any
            // non-string parameter makes the binding leave its target unchanged.
            if (parameter != null)
            {
                if (!(parameter is string setValue))
                {
                    return Binding.DoNothing;
                }
                defaultValue = bool.Parse(setValue);
            }

            if (value == null)
            {
                return defaultValue;
            }

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
