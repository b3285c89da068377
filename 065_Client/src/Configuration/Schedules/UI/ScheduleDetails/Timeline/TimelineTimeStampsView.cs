using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

/// <summary>
/// Displays time-stamps for every 3rd hour, since ListView doesn't handle
/// headers that are longer than the columns very well.
/// </summary>
public class TimelineTimeStampsView : Control
{
    private const int TimeStampGap = 3;

    private static readonly DependencyProperty WeekDayDateWidthProperty = DependencyProperty.Register(
        nameof(WeekDayDateWidth), typeof(double), typeof(TimelineTimeStampsView), new PropertyMetadata(100.0d));

    static TimelineTimeStampsView()
    {
        TimeStamps = new List<string>();
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineTimeStampsView), new FrameworkPropertyMetadata(typeof(TimelineTimeStampsView)));
        CreateTimeStamps();
    }

    public static IList<string> TimeStamps { get; }

    public double WeekDayDateWidth { get => (double)GetValue(WeekDayDateWidthProperty); set => SetValue(WeekDayDateWidthProperty, value); }

    /// <summary>
    /// Fill the TimeStamps collection with the time-stamps for every 3rd hour.
    /// </summary>
    public static void ResetTimeStamps()
    {
        // CreateTimeStamps only appends, so the list must be cleared first. Call this after the
        // culture changes, since the time pattern is read only while the labels are built. The
        // list is static and shared by every instance.
        TimeStamps.Clear();

        CreateTimeStamps();
    }

    private static void CreateTimeStamps()
    {
        var currentCulture = CultureInfo.CurrentCulture;
        var dateTimeFormat = currentCulture.DateTimeFormat;
        var shortTimePattern = dateTimeFormat.ShortTimePattern;

        // Runs 0 to 24 inclusive, giving 9 labels. DateTime rejects hour 24, so "% 24" turns the
        // last one into midnight again, closing the day.
        for (int hour = 0; hour <= 24; hour += TimeStampGap)
        {
            var timeAsString = new System.DateTime(1, 1, 1, hour % 24, 0, 0).ToString(shortTimePattern, currentCulture);
            TimeStamps.Add(timeAsString);
        }
    }
}
