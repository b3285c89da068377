/*
 * Multi-value converter that turns three booleans into a selection flag. It returns UnsetValue if
 * any input is unset or there are fewer than three. It returns false if any of the three is not a
 * bool or the first is false. Otherwise it returns true unless the second and third are both true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Views.Grid.Themes
{
    public class IsSelectedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(value => value == DependencyProperty.UnsetValue) || values.Count() < 3)
                return DependencyProperty.UnsetValue;

            object temp = values[0];
            if (!(temp is bool))
                return false;

            var inside = (bool)temp;
            if (!inside)
                return false;

            temp = values[1];
            if (!(temp is bool))
                return false;

            var selected = (bool)temp;

            temp = values[2];
            if (!(temp is bool))
                return false;

            var lastSelected = (bool)temp;

            // Worked cases: (true, true, true) gives false, (true, true, false) gives true, and
            // (true, false, anything bool) gives true.
            if (selected)
                return !lastSelected;

            return true;
        }

        /// <summary>
        /// Only one-way conversion is supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
