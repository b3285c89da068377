/*
 * One-way WPF converter that turns a bound collection into whether it has any items. Null or unset
 * values leave the target untouched.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Views.Add.Sequence.Private.Themes;

internal class EnumerableToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null || value == DependencyProperty.UnsetValue)
        {
            return Binding.DoNothing;
        }

        // Sequences of value types such as List<int> count as false, because covariance does not
        // convert them to IEnumerable<object>.
        if (value is not IEnumerable<object> enumerableValue)
        {
            return false;
        }

        return enumerableValue.Any();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
