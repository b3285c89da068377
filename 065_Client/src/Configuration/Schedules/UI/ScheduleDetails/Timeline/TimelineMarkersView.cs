using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

/// <summary>
/// Displays markers for 30-minute intervals
/// </summary>
public class TimelineMarkersView : Control
{
    static TimelineMarkersView()
    {
        MarkerMinutes = new List<int>();
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineMarkersView), new FrameworkPropertyMetadata(typeof(TimelineMarkersView)));
        CreateMarkerMinutes();
    }

    public static IList<int> MarkerMinutes { get; }

    /// <summary>
    /// Produces 48 entries alternating 0 and 30, one pair per hour. The values are minutes within
    /// the hour, not minutes since midnight.
    /// </summary>
    private static void CreateMarkerMinutes()
    {
        // Determine the position of the markers we need to draw
        for (int hour = 0; hour < 24; hour++)
        {
            MarkerMinutes.Add(0);
            MarkerMinutes.Add(30);
        }
    }
}
