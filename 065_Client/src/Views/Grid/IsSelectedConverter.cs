/*
 * Multi-binding converter that combines three booleans into a one-way selection flag: whether the
 * item is a matrix or container, whether it is a selected child, and whether the root container is
 * selected.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Views.Grid
{
    public class IsSelectedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns UnsetValue when any input is unset or fewer than three values are bound.
            if (values.Any(value => value == DependencyProperty.UnsetValue) || values.Count() < 3)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] is bool isMatrixOrContainer && isMatrixOrContainer)
            {
                if (values[1] is bool isSelectedChild && values[2] is bool isRootContainerSelected)
                {
                    // Reduces to not (selected child and root selected). For example, child true
                    // and root true gives false, while child false gives true. A false first value
                    // or non-boolean inputs give false.
                    return isSelectedChild && !isRootContainerSelected || !isSelectedChild;
                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
