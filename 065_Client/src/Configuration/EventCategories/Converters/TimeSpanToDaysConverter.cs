/*
 * Converts between a TimeSpan and its whole number of days for WPF bindings. Convert gives the
 * Days component, or null for anything else. ConvertBack turns a number or an integer string back
 * into that many days.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.EventCategories.Converters;

public class TimeSpanToDaysConverter: IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if(value is TimeSpan)
        {
            // Only the Days component is kept, so 36 hours shows as 1.
            return ((TimeSpan)value).Days; 
        }
        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }
        return TimeSpan.FromDays(CastToDouble(value));
    }

    private static double CastToDouble(object? value)
    {
        // Unknown types and non-integer strings such as "2.5" become 0, which gives a zero-length
        // TimeSpan.
        return value switch
        {
            double doubleValue => doubleValue,
            int intValue => intValue,
            string stringValue => int.TryParse(stringValue, out var intValueFromString) ? intValueFromString : 0,
            float floatValue => floatValue,
            _ => 0
        };
    }
}
