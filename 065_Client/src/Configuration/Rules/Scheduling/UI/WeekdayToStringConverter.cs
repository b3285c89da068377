using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Rules.Scheduling.UI
{
    /// <summary>
    /// Converts a weekday number, defined as a converter parameter, to a string
    /// representation of that weekday. Weekday 0 is considered to be the first day
    /// of the week for the current user culture.
    /// </summary>
    public class WeekdayToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified weekday to its abbreviated day name.
        /// If the provided value is not valid, an ArgumentException is thrown.
        /// </summary>
        /// <returns>Abbreviated name of the weekday to convert.</returns>
        /// <param name="value">Original converter input</param>
        /// <param name="targetType">Type of target</param>
        /// <param name="parameter">Defines the weekday to convert</param>
        /// <param name="culture">information about the demanded culture</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding's culture is replaced so that both the first weekday and the names
            // follow the current culture, matching the column layout in CalendarControl.
            culture = CultureInfo.CurrentCulture;
            DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;

            int weekdayToConvert;
            // The parameter is cast to string, so a parameter that is not a string throws
            // InvalidCastException before the range check.
            if (int.TryParse((string)parameter, NumberStyles.Integer, CultureInfo.InvariantCulture, out weekdayToConvert) == false || weekdayToConvert < 0 || weekdayToConvert > 6)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Parameter {0} has to be an integer between 0 and 6", parameter));
            }

            // Compute value as current weekday
            var mergedDayOfWeek = ((int)firstDayOfWeek + weekdayToConvert) % 7;

            return culture.DateTimeFormat.AbbreviatedDayNames[mergedDayOfWeek];
        }

        /// <summary>
        /// Not supported for converting strings back to DayOfWeek.
        /// </summary>
        /// <returns>Not supported.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Type of target.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture to use for converting back.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
