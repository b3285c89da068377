/*
 * WPF converter, usable inline in XAML, that negates a bound double one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Views.Cameras.Private.Converters
{
    public class NegateConverter : MarkupExtension, IValueConverter
    {
        public NegateConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed double. For example, 12.5 becomes -12.5, while an
            // int or string throws InvalidCastException.
            return -(double) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning itself lets XAML use the converter inline without a resource entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
