/*
 * Positions a zoom marker relative to its parent along one axis, chosen by the converter parameter
 * "top" or "left" (case-insensitive). The three bound values are the parent's actual width, the
 * marker's actual width and its MarkerPosition. Each axis and position pair maps to a fixed
 * offset, and any other combination yields 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Client.Recording.WorkspaceRecordings.Timeline.Private;

namespace Client.Recording.WorkspaceRecordings.Timeline.Converters
{
    /// <summary>
    /// Zoom marker position converter.
    /// </summary>
    internal class ZoomMarkerPositionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert method.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing keeps the target's current value when the parameter or the value
            // count is wrong; the values themselves are cast without checks below, so a width that
            // is not a boxed double throws.
            if (parameter as string == null || values == null || values.Count() != 3)
            {
                return Binding.DoNothing;
            }

            if (((string)parameter).Equals("top", StringComparison.OrdinalIgnoreCase))
            {
                double parentActualWidth = (double)values[0];
                double actualWidth = (double)values[1];
                MarkerPosition positionRelativeToDatePicker = (MarkerPosition)values[2];

                if (positionRelativeToDatePicker == MarkerPosition.Right)
                {
                    return 0d;
                }
                else if(positionRelativeToDatePicker == MarkerPosition.Left)
                {
                    // Example: a parent width of 200 and a marker width of 40 give 160, which puts
                    // the marker flush against the far end of the parent.
                    return parentActualWidth - actualWidth;
                }
            }
            
            if (((string)parameter).Equals("left", StringComparison.OrdinalIgnoreCase))
            {
                double parentActualWidth = (double)values[0];
                double actualWidth = (double)values[1];
                MarkerPosition positionRelativeToDatePicker = (MarkerPosition)values[2];

                if (positionRelativeToDatePicker == MarkerPosition.Left)
                {
                    // Centres the marker on the start edge: a width of 40 gives -20. For Right, a
                    // parent of 200 gives 200 - 20 = 180, which centres the marker on the end
                    // edge.
                    return -1 * actualWidth / 2;
                }
                else if (positionRelativeToDatePicker == MarkerPosition.Right)
                {
                    return parentActualWidth - actualWidth / 2;
                }
            }

            // Also reached when the position is neither Left nor Right for a recognised parameter.
            return 0d;
        }

        /// <summary>
        /// Convert back method.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
