/*
 * Turns a duration into localized text built from day, hour, minute and second parts. Each part is
 * formatted from a resource string chosen by whether its count is one or more. A zero duration
 * yields a dash, unless the caller supplies its own text through the overload.
 */
using System;
using System.Globalization;
using System.Text;
using Client.Properties;

namespace Client.Common.UI
{
    public static class TimeSpanExtension
    {
        /// <summary>
        /// As <see cref="ToDescription(TimeSpan)"/>, with the text given for a zero duration.
        /// </summary>
        public static string ToDescription(this TimeSpan duration, string zeroText)
        {
            return duration.Equals(TimeSpan.Zero) ? zeroText : duration.ToDescription();
        }

        public static string ToDescription(this TimeSpan duration)
        {
            if(duration.Equals(TimeSpan.Zero))
            {
                return "-";
            }

            StringBuilder sb = new StringBuilder();

            // Parts whose value is zero are skipped. For example, 2 days, 0 hours and 5 minutes
            // produces only a day part and a minute part.
            if (duration.Days == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.OneDay, duration.Days);
            }
            else if(duration.Days > 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfDays, duration.Days);
            }

            if (duration.Hours == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.OneHour, duration.Hours);
            }
            else if (duration.Hours > 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfHours, duration.Hours);
            }

            if (duration.Minutes == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.OneMinute, duration.Minutes);
            }
            else if (duration.Minutes > 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfMinutes, duration.Minutes);
            }

            // Durations under a whole second show fractional seconds rounded to two decimals. For
            // example, 250 ms becomes 0.25 followed by the seconds suffix, and that number is
            // formatted with the current culture's ToString.
            if (duration.TotalSeconds < 1)
            {
                var milliseconds = Math.Round(0.001 * duration.Milliseconds, 2);

                if (milliseconds == 0.1)
                {
                    sb.Append(milliseconds.ToString() + Resources.OneSecond);
                }
                else
                {
                    sb.Append(milliseconds.ToString() + Resources.Seconds);
                }
            }
            else
            {
                // Milliseconds are folded into the seconds before rounding to a whole number, so 3
                // s 600 ms gives 4. Math.Round rounds halves to even, so 2.5 gives 2. A result of
                // 0 adds no seconds part.
                var seconds = (int)Math.Round(duration.Seconds + 0.001 * duration.Milliseconds, 0);
                if (seconds == 1)
                {
                    sb.Append(seconds.ToString() + Resources.OneSecond);
                }
                else if(seconds > 1)
                {
                    sb.Append(seconds.ToString() + Resources.Seconds);
                }
            }

            return sb.ToString();
        }
    }
}
