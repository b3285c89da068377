/*
 * Splits a composite format string such as "Hi {0} and {1}!" into the literal text around its
 * numbered placeholders, for one-way WPF binding. The bound value is the format string and the
 * converter parameter is a placeholder index as text. Index n yields the text between "{n-1}" and
 * "{n}", using only the first occurrence of each.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Common.UI.Converters
{
    public class FormatStringPartConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string formatString = value as string ?? string.Empty;
            // NumberStyles.None rejects signs and whitespace, so a missing, non-numeric or
            // negative parameter returns the whole string.
            if (string.IsNullOrEmpty(formatString) || !int.TryParse(parameter as string, NumberStyles.None, CultureInfo.InvariantCulture, out var index) || index < 0)
            {
                return formatString;
            }

            var placeholderFromIndex = $"{{{index}}}";
            var indexOfPlaceHolderFromIndex = formatString.IndexOf(placeholderFromIndex, StringComparison.Ordinal);

            if (index == 0)
            {
                // For "Hi {0} and {1}!", index 0 gives "Hi ". Without "{0}" the whole string is
                // returned.
                return indexOfPlaceHolderFromIndex >= 0 ? formatString.Substring(0, indexOfPlaceHolderFromIndex) : formatString;
            }

            // The part after the previous placeholder.
            var placeHolderFromPreviousIndex = $"{{{index - 1}}}";
            var indexOfPlaceHolderFromPreviousIndex = formatString.IndexOf(placeHolderFromPreviousIndex, StringComparison.Ordinal);
            if (indexOfPlaceHolderFromPreviousIndex < 0)
            {
                return string.Empty;
            }

            var endOfPrevPlaceholder = indexOfPlaceHolderFromPreviousIndex + placeHolderFromPreviousIndex.Length;
            // Index 1 on the example gives " and ". With no "{n}", the rest after "{n-1}" is
            // returned, so index 2 gives "!".
            return indexOfPlaceHolderFromIndex >= 0 ? formatString.Substring(endOfPrevPlaceholder, indexOfPlaceHolderFromIndex - endOfPrevPlaceholder) : formatString.Substring(endOfPrevPlaceholder);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
