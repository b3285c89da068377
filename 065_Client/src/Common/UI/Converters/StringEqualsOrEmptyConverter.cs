/*
 * One-way binding converter that passes the bound string through only when it differs from the
 * converter parameter. It yields null when they match or when either one is not a string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Common.UI.Converters
{
    public class StringEqualsOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            var compareValue = parameter as string;
            if (text == null || compareValue == null)
            {
                return null;
            }

            // String.Equals here is ordinal and case-sensitive, so "Abc" against "abc" counts as
            // different and returns "Abc".
            var equals = !String.Equals(text, compareValue);
            return equals ? text : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
