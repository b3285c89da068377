/*
 * Builds the culture-formatted hour labels drawn under the timeline and exposes a width property
 * with a default of 100. The labels live in one static list shared by every instance; it is built
 * in the static constructor and rebuilt by ResetTimeStamps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Schedules
{
    /// <summary>
    /// A visual control responsible for drawing time stamps below the timeline.
    /// </summary>
    public class TimelineTimeStampsView : Control
    {
        /// <summary>
        /// Hours between labels; with 3, the loop produces labels for hours 0, 3, 6, …, 21 and 24,
        /// which makes nine labels.
        /// </summary>
        private const int TimeStampGap = 3;
        private static readonly DependencyProperty WeekDayDateWidthProperty;

        static TimelineTimeStampsView()
        {
            WeekDayDateWidthProperty = DependencyProperty.Register("WeekDayDateWidth", typeof(double), typeof(TimelineTimeStampsView), new PropertyMetadata(100.0));
            TimeStamps = new List<string>();
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineTimeStampsView), new FrameworkPropertyMetadata(typeof(TimelineTimeStampsView)));
            CreateTimeStamps();
        }

        public static IList<string> TimeStamps { get; }

        public double WeekDayDateWidth
        {
            get { return (double)GetValue(WeekDayDateWidthProperty); }
            set { SetValue(WeekDayDateWidthProperty, value); }
        }

        /// <summary>
        /// Rebuilds the shared labels from the current culture, since the culture is only read when
        /// the list is built.
        /// </summary>
        public static void ResetTimeStamps()
        {
            TimeStamps.Clear();
            CreateTimeStamps();
        }

        private static void CreateTimeStamps()
        {
            var cultureInfo = CultureInfo.CurrentCulture;
            var shortTimePattern = cultureInfo.DateTimeFormat.ShortTimePattern;
            // The bound is inclusive, so both ends of the day get a label.
            for (int hour = 0; hour <= 24; hour += TimeStampGap)
            {
                // Hour 24 is wrapped to 0 because DateTime accepts only 0 to 23. With a pattern
                // such as HH:mm, the first and last labels are both 00:00.
                string timeStamp = new DateTime(1, 1, 1, hour % 24, 0, 0).ToString(shortTimePattern, cultureInfo);
                TimeStamps.Add(timeStamp);
            }
        }
    }
}
