/*
 * One-way converter that shows a DayOfWeek as its full name in the binding culture; any other
 * value becomes an empty string, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Converters
{
	public class DayOfWeekToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is DayOfWeek day)
			{
				return culture.DateTimeFormat.GetDayName(day);
			}

			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
