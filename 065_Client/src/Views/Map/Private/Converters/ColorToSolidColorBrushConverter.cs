/*
 * Value converter that turns a Color into a new SolidColorBrush for one-way bindings; ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Views.Map.Private.Converters
{
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is Color)
            {
                var color = (Color)value;
                return new SolidColorBrush(color);
            }

            // Input that is not a Color returns Binding.DoNothing, so the target keeps its current
            // value.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
