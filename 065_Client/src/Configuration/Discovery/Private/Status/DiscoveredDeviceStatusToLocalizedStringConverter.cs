/*
 * A WPF binding converter that turns a DiscoveredDeviceStatus into display text via
 * StatusHelper.ToUserFriendlyText, and, as a MarkupExtension returning itself, can be used inline
 * in XAML without a resource entry.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Configuration.Discovery.Private.Status
{
    public class DiscoveredDeviceStatusToLocalizedStringConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any other type yields Binding.DoNothing, leaving the target value unchanged.
            if (!(value is DiscoveredDeviceStatus discoveredDeviceStatus))
            {
                return Binding.DoNothing;
            }

            return StatusHelper.ToUserFriendlyText(discoveredDeviceStatus);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a two-way binding that writes back throws here.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
