/*
 * One-way WPF value converter that compares a bound int against an int parsed from the string
 * ConverterParameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    /// <summary>
    /// Returns true if the bound value (an int) is larger than the specified int parameter
    /// </summary>
    public class LargerThanIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws InvalidCastException for a non-int value and
            // NullReferenceException for null.
            int defaultValue = (int)value;
            string valueString = parameter as string;
            // A missing or non-string parameter, null included, throws ArgumentNullException.
            if (parameter is not string)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            if (!int.TryParse(valueString, out int parameterInt))
            {
                throw new ArgumentException(nameof(parameterInt));
            }

            // For example, value 5 with parameter "3" gives true, and value 3 with "3" gives
            // false.
            return defaultValue > parameterInt;
        }

        /// <summary>
        /// Always throws, so bindings must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(LargerThanIntConverter));
        }
    }
}
