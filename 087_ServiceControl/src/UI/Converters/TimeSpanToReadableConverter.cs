using System;
using System.Globalization;
using System.Windows.Data;
using CA.Core.Properties;
using ServiceControl.Properties;

namespace ServiceControl.UI.Converters
{
    /// <summary>
    /// Converts a time span to a readable string of the requested resolution
    /// </summary>
    public class TimeSpanToReadableConverter : IValueConverter
    {
        /// <summary>
        /// Joins two unit strings, the larger unit first, such as hours then minutes.
        /// </summary>
        private const string CompoundTimeFormat = "{0} {1}";

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> value into a string value
        /// </summary>
        /// <param name="value">The <see cref="TimeSpan"/> value to convert.</param>
        /// <param name="targetType">The <see cref="Type"/> being targeted by this conversion.</param>
        /// <param name="parameter">The parameter supplied to this conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> being used by this conversion.</param>
        /// <returns>The <see cref="TimeSpan"/> converted to a <see cref="string"/> if possible, otherwise
        /// <see cref="string.Empty"/></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TimeSpan, including null, ends up as an empty string.
            if (value is TimeSpan)
            {
                var timeSpan = (TimeSpan)value;

                // Test time span starting at millisecond resolution
                if (timeSpan.TotalMilliseconds < 1)
                {
                    return Resources.ReadableTimeSpan_LessThanMilliseconds;
                }

                if (timeSpan.TotalMilliseconds < 1000)
                {
                    return ToMilliseconds(timeSpan);
                }

                if (timeSpan.TotalSeconds < 60)
                {
                    return ToSeconds(timeSpan);
                }

                // Under an hour the text shows minutes and seconds, so 90 seconds gives one minute
                // plus 30 seconds.
                if (timeSpan.TotalMinutes < 60)
                {
                    return CompoundTimeFormat.FormatUI(ToMinutes(timeSpan), ToSeconds(timeSpan));
                }

                // From one hour upward, seconds are dropped and only hours and minutes are shown,
                // so 3725 seconds gives 1 hour plus 2 minutes.
                if (timeSpan.TotalMinutes >= 60)
                {
                    return CompoundTimeFormat.FormatUI(ToHours(timeSpan), ToMinutes(timeSpan));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value">The <see cref="string"/> to convert back.</param>
        /// <param name="targetType">The <see cref="Type"/> being targeted by this conversion.</param>
        /// <param name="parameter">The parameter supplied to this conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> being used by this conversion.</param>
        /// <returns>Not used.</returns>
        /// <exception cref="NotSupportedException">This converter only supports values going <strong>to</strong> a <see cref="string"/>.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string ToMilliseconds(TimeSpan time)
        {
            // The singular resource is used only for exactly 1; every other count, including 0,
            // uses the plural format.
            return time.Milliseconds != 1
                       ? Resources.ReadableTimeSpan_Milliseconds.FormatUI(time.Milliseconds)
                       : Resources.ReadableTimeSpan_OneMillisecond;
        }

        private static string ToSeconds(TimeSpan time)
        {
            // This uses the seconds component rather than the total, so within a minute-based text
            // it shows the remainder only.
            return time.Seconds != 1
                       ? Resources.ReadableTimeSpan_Seconds.FormatUI(time.Seconds)
                       : Resources.ReadableTimeSpan_OneSecond;
        }

        /// <summary>
        /// This uses the minutes component, which is 0 to 59, rather than the total minutes.
        /// </summary>
        private static string ToMinutes(TimeSpan time)
        {
            return time.Minutes != 1
                       ? Resources.ReadableTimeSpan_Minutes.FormatUI(time.Minutes)
                       : Resources.ReadableTimeSpan_OneMinute;
        }

        private static string ToHours(TimeSpan time)
        {
            // This uses the hours component, so any whole days in the span are not counted.
            return time.Hours != 1 ? Resources.ReadableTimeSpan_Hours.FormatUI(time.Hours) : Resources.ReadableTimeSpan_OneHour;
        }
    }
}
