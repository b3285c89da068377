using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Client.Common.UI.Controls.TimeLine.Private.Converters
{
    /// <summary>
    /// Used to hide the progress box if the width of its container is too small relative to the width of the progress box
    /// </summary>
    internal class WidthToCollapsedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width;

            if (value is double doubleValue)
            {
                width = doubleValue;
            }
            else
            {
                return Binding.DoNothing;
            }

            // A zero width is skipped to avoid dividing by it, and so is a parameter that does not
            // parse.
            if (width != 0 &&
                parameter is string str &&
                double.TryParse(str, out var result))
            {
                // The parameter is the box width. The box collapses once it needs 30% or more of
                // the container, e.g. 60 in 200 gives 0.3, so Collapsed.
                return result / width >= 0.3
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
