/*
 * Orders the week so that index 0 is the culture's first weekday, and maps a single day to that
 * index.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Converters
{
	internal static class OrderByFirstDayOfWeek
	{
		public static IOrderedEnumerable<DayOfWeek> OrderWeekFromFirstDayOfWeek(CultureInfo culture)
		{
			return Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().OrderBy(x => RetrieveOrderedIndexOfSingleDayOfWeek(culture, x));
		}

		public static int RetrieveOrderedIndexOfSingleDayOfWeek(CultureInfo culture, DayOfWeek day)
		{
			DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
			// Adding 7 keeps the result non-negative: with Monday (1) first, Sunday (0) gives 6.
			return ((int)day - (int)firstDayOfWeek + 7) % 7;
		}
	}
}
