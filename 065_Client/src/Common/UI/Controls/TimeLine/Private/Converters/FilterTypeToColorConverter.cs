/*
 * A one-way WPF binding converter that maps a timeline filter type name to a brush looked up in
 * BrushDictionary, which must be set before the first conversion. The value is matched as a
 * string, so a non-string value or an unknown name gets a new transparent brush instead of a
 * dictionary entry.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Common.UI.Controls.TimeLine.Private.Converters
{
    public class FilterTypeToColorConverter : IValueConverter
    {
        public ResourceDictionary BrushDictionary { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (BrushDictionary == null)
            {
                // Throwing here makes an unset dictionary visible at the first binding instead of
                // letting it fail later.
                throw new InvalidOperationException("BrushDictionary property has not been set.");
            }

            // Matching is exact and case-sensitive: "motion" gets the transparent default, not
            // MotionFilterBrush.
            switch (value as string)
            {
                case "External":
                    return BrushDictionary["ExternalFilterBrush"];
                case "FailOver":
                    return BrushDictionary["FailOverFilterBrush"];
                case "Event":
                    return BrushDictionary["EventFilterBrush"];
                case "Motion":
                    return BrushDictionary["MotionFilterBrush"];
                case "Manual":
                    return BrushDictionary["ManualFilterBrush"];
                case "Continuous":
                    return BrushDictionary["ContinuousFilterBrush"];
                default:
                    return new SolidColorBrush(Colors.Transparent);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the source-to-target direction is supported.
            throw new NotSupportedException();
        }
    }
}
