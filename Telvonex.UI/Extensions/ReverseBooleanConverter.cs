using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telvonex.UI.Extensions
{
    /// <summary>
    /// true becomes false and false true, both ways (usable as a markup extension).
    /// </summary>
    public class ReverseBooleanConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
