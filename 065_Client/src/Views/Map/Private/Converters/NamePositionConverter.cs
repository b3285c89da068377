/*
 * Maps a NamePosition value to a number: 0 for Top and 2 for Bottom.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Views.Map.Private.Converters
{
    public class NamePositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is NamePosition position))
            {
                return Binding.DoNothing;
            }

            // Any other NamePosition value, like a non-NamePosition input, leaves the target
            // unchanged.
            return position switch
            {
                NamePosition.Top => 0,
                NamePosition.Bottom => 2,
                _ => Binding.DoNothing
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
