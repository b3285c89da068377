/*
 * Formats a DateTime value as local time with seconds, followed by exactly three millisecond
 * digits. Any non-DateTime value, including null, shows as " - ". Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Recordings.VideoRedaction.Private
{
    public class DateTimeToStringWithThreeDecimalsConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dateTime;
            if (value is DateTime)
            {
                dateTime = (DateTime)value;
            }
            else
            {
                return " - ";
            }

            // The invariant "T" pattern yields HH:mm:ss regardless of the UI culture, so a result
            // looks like 14:05:09.007.
            var localTime = dateTime.ToLocalTime();
            var time = localTime.ToString("T", CultureInfo.InvariantCulture);
            var milliseconds = dateTime.Millisecond.ToString(CultureInfo.InvariantCulture);
            if (milliseconds.Length >= 3)
            {
                return time + "." + milliseconds[0] + milliseconds[1] + milliseconds[2];
            }
            else
            {
                // Millisecond is 0 to 999 and ToString gives no leading zeros, so shorter strings
                // are padded here: 7 becomes .007 and 45 becomes .045.
                switch (milliseconds.Length)
                {
                    case 1:
                        {
                            return time + "." + 0 + 0 + milliseconds[0];
                        }

                    case 2:
                        {
                            return time + "." + 0 + milliseconds[0] + milliseconds[1];
                        }

                    default:
                        {
                            return time + "." + 0 + 0 + 0;
                        }
                }
            }
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
