/*
 * Formats a bound DateTime as the current culture's year-and-month text for a WPF binding. Any
 * value that is not a DateTime becomes an empty string, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Rules.Scheduling.UI
{
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture passed in by the binding is discarded in favour of the thread's current
            // culture.
            culture = CultureInfo.CurrentCulture;
            if (culture.DateTimeFormat == null)
            {
                return string.Empty;
            }

            DateTime? date = value as DateTime?;
            if (date.HasValue == true)
            {
                DateTime dateValue = date.Value;
                ////format and return the date
                try
                {
                    // The standard "y" specifier uses the culture's year-month pattern; a
                    // FormatException from it is swallowed and yields an empty string.
                    return dateValue.ToString("y", culture.DateTimeFormat);
                }
                catch (FormatException)
                {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Not supported.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
