/*
 * WPF one-way value converter that turns a WeekOfMonth value into its localized label.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Configuration.Server.Update.Private.Converters;

public class WeekOfMonthToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value, a value of another type, or a WeekOfMonth value not listed in the switch
        // all yield an empty string.
        if (value is WeekOfMonth)
        {
            switch ((WeekOfMonth)value)
            {
                case WeekOfMonth.Every:
                    return Resources.Every;
                case WeekOfMonth.First:
                    return Resources.First;
                case WeekOfMonth.Second:
                    return Resources.Second;
                case WeekOfMonth.Third:
                    return Resources.Third;
                case WeekOfMonth.Fourth:
                    return Resources.Fourth;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Throws, so bindings that use this converter have to stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
