/*
 * Turns PTZ priority items into their text for display, giving an empty string for anything else.
 * It turns non-empty text back into a new item, and maps empty or non-string input to null.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class PriorityToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as PtzPriorityListItem)?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string s && !string.IsNullOrEmpty(s) ? new PtzPriorityListItem(s) : null;
        }
    }
}
