/*
 * Converts an icon's side length into the size of an ellipse that encloses the square icon, plus a
 * fixed margin.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class IconSizeToEllipseSizeConverter : IValueConverter
    {
        private const int EllipseOffset = 3;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double doubleValue &&
                double.IsNaN(doubleValue) == false)
            {
                const int iconSideCount = 2;

                // 2 / Sqrt(2) equals Sqrt(2), which gives the square's diagonal. For example, 20
                // gives Ceiling(28.28) = 29, plus 3 = 32.
                return Math.Ceiling(doubleValue * (2 / Math.Sqrt(iconSideCount))) + EllipseOffset;
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
