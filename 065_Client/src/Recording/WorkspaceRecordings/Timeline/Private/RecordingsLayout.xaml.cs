/*
 * Sizes and places the recording items of one camera row on a canvas. MeasureOverride collapses
 * recordings outside the displayed interval, gives each visible one a width for the part inside
 * it, and stores the visible items in cacheList. ArrangeOverride then sets Canvas.Left and a
 * priority-based ZIndex on just those cached items, so it depends on a measure pass having run
 * first. Both passes convert time to pixels against the width of the date and time row's top
 * canvas when that row can be found.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Private;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// Lays out a row (exactly one camera) with recordings.
    /// </summary>
    public partial class RecordingsLayout
    {
        /// <summary>
        /// Cached after the first successful lookup; while no row is found, the lookup repeats on
        /// each access.
        /// </summary>
        private DateTimeRowControl dateTimeRow;

        /// <summary>
        /// Filled by MeasureOverride and read by ArrangeOverride; collapsed items are not in it and
        /// keep whatever Canvas.Left they had.
        /// </summary>
        private readonly IList<ContentPresenter> cacheList = new List<ContentPresenter>();

        public RecordingsLayout()
        {
            InitializeComponent();
        }

        private DateTimeRowControl DateTimeRow
        {
            get
            {
                if(dateTimeRow != null)
                {
                    return dateTimeRow;
                }
                // Walks up to the enclosing TimelineControl, then down to its first
                // DateTimeRowControl; the result is null while either one is missing.
                var rootTimelineControl = DataBindingHelper.FindParent<TimelineControl>(this);
                if (rootTimelineControl == null)
                {
                    return null;
                }
                var dateTimeRowControl = DataBindingHelper.FindChild<DateTimeRowControl>(rootTimelineControl, null);
                if(dateTimeRowControl == null)
                {
                    return null;
                }
                dateTimeRow = dateTimeRowControl;
                return dateTimeRow;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (DataContext == null)
            {
                return base.MeasureOverride(availableSize);
            }

            // The CameraRecordingsDO is stored in the DataContext.
            var rec = DataContext as CameraRecordingsDO;
            if (rec == null || rec.DisplayedTimeInterval == null)
            {
                return base.MeasureOverride(availableSize);
            }

            var canvasWidth = GetCanvasWidth();
            var displayTimeInterval = rec.DisplayedTimeInterval.ToLocalTime();

            // Calculate width for each recording.
            cacheList.Clear();
            // The foreach cast requires every child to be a ContentPresenter; items whose content
            // is not a RecordingViewModel are skipped and keep their current visibility and width.
            foreach (ContentPresenter item in InternalChildren)
            {
                var recording = item.Content as RecordingViewModel;
                if (recording != null)
                {
                    var recordingInterval = new DateTimeIntervalDO { StartTime = recording.StartTime, EndTime = recording.EndTime };
                    if (displayTimeInterval.Contains(recordingInterval.ToLocalTime()))
                    {
                        item.Visibility = Visibility.Visible;
                        cacheList.Add(item);

                        DateTime startTime = recordingInterval.StartTime;
                        // Clips the recording to the displayed interval. The comparison uses local
                        // time, and the clipped bounds are converted back to UTC before the
                        // subtraction. For a displayed 10:00 to 11:00 and a recording from 09:30
                        // to 10:15, the width is taken for 15 minutes.
                        if (startTime.ToLocalTime() < displayTimeInterval.StartTime)
                        {
                            startTime = displayTimeInterval.StartTime.ToUniversalTime();
                        }

                        DateTime endTime = recordingInterval.EndTime;
                        if (endTime.ToLocalTime() > displayTimeInterval.EndTime)
                        {
                            endTime = displayTimeInterval.EndTime.ToUniversalTime();
                        }
                        // The item is at least one pixel wide, so a very short recording still
                        // shows.
                        item.Width = Math.Max(1, displayTimeInterval.TimeSpanToWidth(endTime - startTime, canvasWidth));
                        item.SnapsToDevicePixels = true;
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                    }

                }
            }

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (DataContext == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            // The CameraRecordingsDO is stored in the DataContext.
            var cameraRecordings = DataContext as CameraRecordingsDO;
            if (cameraRecordings == null || cameraRecordings.DisplayedTimeInterval == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            var canvasWidth = GetCanvasWidth();
            var displayTimeInterval = cameraRecordings.DisplayedTimeInterval.ToLocalTime();

            foreach (ContentPresenter item in cacheList)
            {
                var recording = item.Content as RecordingViewModel;
                // A displayed interval starting at DateTime.MinValue leaves every cached item
                // unpositioned.
                if (recording == null || displayTimeInterval.StartTime == DateTime.MinValue)
                {
                    continue;
                }

                // We should only draw the part of the recording which is located within the visible area of the timeline
                var startTime = recording.StartTime.ToLocalTime();
                // Only the start is clipped here, because the end was already clipped into the
                // width during measure; a recording that began earlier starts at the left edge.
                if (startTime < displayTimeInterval.StartTime)
                {
                    startTime = displayTimeInterval.StartTime;
                }
                // The pixel comes from the unconverted displayed interval, which takes the clipped
                // start in UTC.
                var pixel = cameraRecordings.DisplayedTimeInterval.DateTimeToPoint(startTime.ToUniversalTime(),
                                                                                   canvasWidth);

                item.SetValue(Canvas.LeftProperty, pixel);
                // Items whose recording rule has a higher priority value draw above overlapping
                // ones.
                item.SetValue(Panel.ZIndexProperty, RecordingPriority.GetPriority(recording.RuleInfo));
            }

            return base.ArrangeOverride(finalSize);
        }

        private double GetCanvasWidth()
        {
            // Without a date and time row, the layout's own width is the reference instead.
            if (DateTimeRow == null)
            {
                return ActualWidth;
            }
            return DateTimeRow.TopCanvas.ActualWidth;
        }
    }
}
