using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Recording.WorkspaceRecordings.Timeline.Converters
{
    /// <summary>
    /// This is used to get the scale numbers to be used in the timeline. 
    /// </summary>
    public class DateTimeTickConverter : IValueConverter
    {
        /// <summary>
        /// Convert from value. 
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Ticks are returned as a double so the timeline scale can treat time as a plain
            // number.
            if (value != DependencyProperty.UnsetValue)
            {
                return (double)((DateTime)value).Ticks;
            }
            
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Convert (go) back to value. 
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The round trip through double can lose precision, because ticks exceed the 53-bit
            // mantissa, so converted-back times may be off by a few ticks. The result is always
            // marked UTC.
            double ticks = (double)value;
            return new DateTime((long)ticks, DateTimeKind.Utc);
        }
    }
}
