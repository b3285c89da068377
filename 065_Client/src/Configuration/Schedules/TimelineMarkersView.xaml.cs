/*
 * Supplies the minute values for the timeline's marker lines. The static constructor fills one
 * shared list, used by every instance, with 0 and 30 for each of the 24 hours.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Schedules
{
    /// <summary>
    /// A visual control responsible for drawing marker lines below the timeline.
    /// </summary>
    public class TimelineMarkersView : Control
    {
        static TimelineMarkersView()
        {
            MarkerMinutes = new List<int>();
            // Points the default style lookup at this type, so the control takes its template from
            // the theme style keyed by TimelineMarkersView.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineMarkersView), new FrameworkPropertyMetadata(typeof(TimelineMarkersView)));
            CreateMarkerMinutes();
        }
        public static IList<int> MarkerMinutes { get; }

        private static void CreateMarkerMinutes()
        {
            // Adds two entries per hour, 0 then 30, for 48 values in total.
            for (int hour = 0; hour < 24; hour++)
            {
                MarkerMinutes.Add(0);
                MarkerMinutes.Add(30);
            }
        }
    }
}
