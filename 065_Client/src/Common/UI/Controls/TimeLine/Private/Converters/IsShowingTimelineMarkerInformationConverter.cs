/*
 * Multi-binding converter for the marker information grids: it returns true when the first value
 * is true and at least one of the other two is true. It also acts as a markup extension, so XAML
 * can use it inline.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace Client.Common.UI.Controls.TimeLine.Private.Converters
{
    /// <summary>
    /// Converter which determines whether or not to show the timeline marker information grids.
    /// </summary>
    public class IsShowingTimelineMarkerInformationConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Unset values mean a binding has not resolved yet, so the target keeps its current
            // value.
            if (values == null ||
                values.Length == 0 ||
                values.Any(value => Equals(value, DependencyProperty.UnsetValue)))
            {
                return Binding.DoNothing;
            }

            // Null inputs or any count other than three hide the information.
            if (values.Any(value => value == null) ||
                values.Length != 3)
            {
                return false;
            }

            // Each value must be a bool; for example, true, false, true gives true.
            return (bool)values[0] && ((bool)values[1] || (bool)values[2]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
