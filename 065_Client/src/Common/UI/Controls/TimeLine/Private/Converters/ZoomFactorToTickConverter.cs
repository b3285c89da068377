/*
 * Maps a zoom factor to a 0-to-1 tick position by its index in a fixed ascending table of 38
 * steps, and maps a position back to a step.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Common.UI.Controls.TimeLine.Private.Converters
{
    /// <summary>
    /// Used to convert from standard zoom factor 
    /// </summary>
    internal class ZoomFactorToTickConverter : IValueConverter
    {
        /// <summary>
        /// This is index 21 in the table, so the default position is 21/37, about 0.568.
        /// </summary>
        private const int DefaultZoomFactor = 800;

        private static readonly int[] StandardZoomFactors =
               {1, 2, 4, 7, 11, 16, 22, 29, 38, 49, 63, 80, 102, 129, 163, 205, 258, 324, 407, 510, 639, 800, 961, 1154, 1385, 1663, 1996, 2396, 2876, 3452, 4143, 4972, 5967, 7161, 8594, 10313, 12376, 15000
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            int currentZoomFactor;

            if (value is int)
            {
                currentZoomFactor = (int)value;
            }
            else
            {
                return (double)Array.IndexOf(StandardZoomFactors, DefaultZoomFactor) / (StandardZoomFactors.Length - 1);
            }


            // Counts the entries below the factor, which gives the index of the first entry at or
            // above it; for example, 100 gives 12, and 12/37 is about 0.324.
            foreach (var zoomFactor in StandardZoomFactors)
            {
                if (currentZoomFactor <= zoomFactor)
                {
                    break;
                }

                result++;
            }
            return result / (StandardZoomFactors.Length - 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result;

            if (value is not double)
            {
                return DefaultZoomFactor;
            }
            else
            {
                result = (double)value;
            }

            // The position is capped at 1 and then truncated; for example, 0.5 times 37 is 18.5,
            // which becomes index 18, the step 407.
            return StandardZoomFactors[(int)(Math.Min(result, 1) * (StandardZoomFactors.Length - 1))];
        }
    }
}
