/*
 * Orders the week's days so that the culture's first day of the week comes first.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Client.Configuration.Server.Update.Private.Converters;

internal static class OrderByFirstDayOfWeek
{
    public static IOrderedEnumerable<DayOfWeek> OrderWeekFromFirstDayOfWeek(CultureInfo culture)
    {
        return Enum.GetValues<DayOfWeek>()
            .OrderBy(x => RetrieveOrderedIndexOfSingleDayOfWeek(culture, x));
    }

    public static int RetrieveOrderedIndexOfSingleDayOfWeek(CultureInfo culture, DayOfWeek day)
    {
        var firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
        // Adding 7 keeps the left side non-negative before the modulo. With Monday as the first
        // day, Sunday gives (0 - 1 + 7) % 7 = 6 and Monday gives 0.
        int index = ((int)day - (int)firstDayOfWeek + 7) % 7;

        return index;
    }
}
