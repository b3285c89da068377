/*
 * Computes delayed status-text visibility from four bound values in order: panel shown, video
 * started, health status view present, tooltip present. A wrong count or an unset value returns
 * Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private.Converters
{
    internal class IsStatusTextVisibleDelayedConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 4 || values.Any((object value) => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            bool isPanelShown = (bool)values[0];
            bool isVideoStarted = (bool)values[1];
            bool isHealthStatusViewPresent = (bool)values[2];
            bool isTooltipPresent = (bool)values[3];
            // The text shows when the panel is open or the video has not started, unless a tooltip
            // or the health status view is present; for example, a started video with a closed
            // panel gives false.
            return (isPanelShown || !isVideoStarted) && !isTooltipPresent && !isHealthStatusViewPresent;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
