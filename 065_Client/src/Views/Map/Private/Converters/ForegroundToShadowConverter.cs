/*
 * Chooses a black or white shadow color that contrasts with a foreground color, based on the
 * color's weighted luminance.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Views.Map.Private.Converters
{
    public class ForegroundToShadowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color color))
            {
                return Binding.DoNothing;
            }

            int r = System.Convert.ToInt32(color.R);
            int g = System.Convert.ToInt32(color.G);
            int b = System.Convert.ToInt32(color.B);

            // Weighted sum of the color channels scaled to the range 0 to 1; alpha is ignored.
            double luminancePercent = (((0.299 * r) + (0.587 * g) + (0.114 * b)) / 255);

            // Pure red gives 0.299 and turns black, while pure blue gives 0.114 and turns white.
            return luminancePercent > 0.1989 ? Colors.Black : Colors.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
