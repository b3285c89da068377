/*
 * Formats a motion duration as short localized text for WPF binding, and passes any value that
 * isn't a TimeSpan back unchanged. Convert picks one unit from the largest nonzero part among the
 * Hours, Minutes and Seconds components. A helper then builds the text from resource strings,
 * choosing the singular or the plural resource. The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class MotionDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TimeSpan))
            {
                return value;
            }
            var result = "";
            var motionDuration = (TimeSpan)value;
            // Only these three components are read, and the smaller units feed in only as shown
            // below. For example, 1 h 5 m 40 s takes the hours branch and its seconds are not
            // used.
            var seconds = motionDuration.Seconds;
            var minutes = motionDuration.Minutes;
            var hours = motionDuration.Hours;
            if (hours > 0)
            {
                result = CreateHours(hours, minutes);
            }
            else if (minutes > 0)
            {
                result = CreateMinutes(minutes, seconds);
            }
            else
            {
                result = CreateSeconds(seconds);
            }
            return result;
        }

        private static string CreateSeconds(int seconds)
        {
            string durationString;
            // The plural resource is used only above one second, so 0 and 1 both fall through to
            // the singular branch.
            if (seconds > 1)
            {
                durationString = string.Format(CultureInfo.InvariantCulture, "{0}{1}", seconds, Properties.Resources.Seconds);
            }
            else
            {
                if(seconds == 0)
                {
                    // A zero-second motion is shown as one second, so the text never reads 0.
                    seconds++;
                }
                durationString = string.Format(CultureInfo.InvariantCulture, "{0}{1}", seconds, Properties.Resources.OneSecond);
            }
            return durationString;
        }

        private static string CreateMinutes(int minutes, int seconds)
        {
            // Seconds can only round minutes up, and only above 30. For example, 3 m 40 s gives 4,
            // while 1 m 30 s stays 1 and so takes the singular resource.
            minutes = GetRoundedMinutes(minutes, seconds);

            string durationString;
            if (minutes > 1)
            {
                durationString = string.Format(CultureInfo.InvariantCulture, Properties.Resources.NumberOfMinutes, minutes);
            }
            else
            {
                durationString = string.Format(CultureInfo.InvariantCulture, Properties.Resources.OneMinute, minutes);
            }
            return durationString;
        }

        private static string CreateHours(int hours, int minutes)
        {
            // The digit text is built first and then placed into the hour resource. For example, 2
            // h 5 m puts "2:05" into the plural resource, and 1 h 0 m puts "1" into the singular
            // one.
            var hoursAndMinutes = CreateHoursAndMinutesDigits(hours, minutes);
            return CreateHourAndMinutesSuffix(hours, hoursAndMinutes);
        }

        private static int GetRoundedMinutes(int minutes, int seconds)
        {
            if (seconds > 30)
            {
                minutes++;
            }
            return minutes;
        }

        private static string CreateHourAndMinutesSuffix(int hours, string hoursAndMinutes)
        {
            if (hours > 1)
            {
                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.NumberOfHours, hoursAndMinutes);
            }
            return string.Format(CultureInfo.InvariantCulture, Properties.Resources.OneHour, hoursAndMinutes);
        }

        private static string CreateHoursAndMinutesDigits(int hours, int minutes)
        {
            if (minutes > 0)
            {
                // Minutes are padded to two digits, so 1 h 7 m reads "1:07".
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", hours, minutes);
            }
            return hours.ToString(CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting text back into a duration is not supported.
            throw new NotSupportedException();
        }
    }
}
