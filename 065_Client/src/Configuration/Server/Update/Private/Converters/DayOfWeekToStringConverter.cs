/*
 * WPF one-way value converter that turns a DayOfWeek into its localized day name for display.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Configuration.Server.Update.Private.Converters;

public class DayOfWeekToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value or any non-DayOfWeek value skips the switch and yields an empty string
        // rather than throwing.
        if (value is DayOfWeek)
        {
            switch ((DayOfWeek)value)
            {
                case DayOfWeek.Sunday:
                    return Resources.Sunday;
                case DayOfWeek.Monday:
                    return Resources.Monday;
                case DayOfWeek.Tuesday:
                    return Resources.Tuesday;
                case DayOfWeek.Wednesday:
                    return Resources.Wednesday;
                case DayOfWeek.Thursday:
                    return Resources.Thursday;
                case DayOfWeek.Friday:
                    return Resources.Friday;
                case DayOfWeek.Saturday:
                    return Resources.Saturday;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Throws, so any binding that uses this converter has to stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
