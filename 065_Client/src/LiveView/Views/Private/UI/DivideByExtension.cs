/*
 * A XAML markup extension that serves as its own value converter: binding values are divided by
 * the given divisor and multiplied back. With Divisor 2, 300 becomes 150 and 150 converts back to
 * 300.
 */
namespace Client.LiveView.Views.Private.UI
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(double))]
    public class DivideByExtension : MarkupExtension, IValueConverter
    {
        public DivideByExtension(double divisor)
        {
            this.Divisor = divisor;
        }

        public double Divisor { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is converted with the invariant culture and the culture argument is
            // ignored. A divisor of zero gives infinity or NaN, not an exception, because this is
            // double division.
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) / this.Divisor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * this.Divisor;
        }
    }
}
