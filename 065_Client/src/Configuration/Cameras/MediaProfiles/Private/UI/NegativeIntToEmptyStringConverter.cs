/*
 * WPF converter that shows an int as invariant-culture text and hides negatives, or values below a
 * minimum passed as the converter parameter, as an empty string. Converting back turns null or
 * unparsable input into -1 and keeps parsed text at -1 or above, so -1 serves as the "no value"
 * result.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    public class NegativeIntToEmptyStringConverter : IValueConverter
    {
        /// <inheritdoc />
        public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Assumes a boxed int; any other non-null type makes this cast throw.
            var i = (int)value;
            // With parameter "1", a value of 0 shows as empty even though it is not negative.
            if (parameter is string { } p && int.TryParse(p, out int number) && i < number)
            {
                return string.Empty;
            }

            if (i < 0)
            {
                return string.Empty;
            }

            return i.ToString(CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public object? ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return -1;
            }

            return CastToInt(value, parameter);
        }

        private static int CastToInt(object value, object parameter)
        {
            // An int passes through unchanged, without the minimum check or the clamp to -1.
            if (value is int i)
            {
                return i;
            }

            if (value is string s && int.TryParse(s, out int number))
            {
                // Clamp negative ints to -1, negative catch no matter what
                if (parameter is string { } p && int.TryParse(p, out int minValue))
                {
                    if (number < minValue)
                    {
                        return -1;
                    }
                }

                // "-5" becomes -1; with parameter "10", "7" also becomes -1 through the check
                // above.
                return Math.Max(number, -1);
            }

            return -1;
        }
    }
}
