/*
 * Holds the shared, mutable state of a timeline view: per-camera selections, live and static icon,
 * recording and event collections, a frame timer, the camera rows and view settings. The
 * collections are created once and exposed get-only, so callers change their contents rather than
 * replacing them, while Cameras and the scalar settings can be reassigned.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine.Private;

namespace Client.Common.UI.Controls.TimeLine
{
    public class TimelineState
    {
        public IDictionary<CameraModel, IList<SelectionModel>> Selections { get; } = new Dictionary<CameraModel, IList<SelectionModel>>();
        public IConcurrentObservableCollection<TimelineIcon> Icons { get; } = new ConcurrentObservableCollection<TimelineIcon>();
        public IConcurrentObservableCollection<RecordingModel> StaticRecordings { get; } = new ConcurrentObservableCollection<RecordingModel>();
        public IConcurrentObservableCollection<EventModel> StaticEvents { get; } = new ConcurrentObservableCollection<EventModel>();
        public IConcurrentObservableCollection<TimelineIcon> StaticIcons { get; } = new ConcurrentObservableCollection<TimelineIcon>();
        public TimelineFrameTimer FrameTimer { get; } = new TimelineFrameTimer();

        /// <summary>
        /// Defaults are automatic updates on, zoom factor 1, no camera rows, and an end date of the
        /// current UTC time at construction.
        /// </summary>
        public TimelineState()
        {
            IsAutomaticUpdateEnabled = true;
            ZoomFactor = 1;
            Cameras = new List<CameraTimelineRowModel>();
            EndDate = DateTime.UtcNow;
        }

        public IEnumerable<CameraTimelineRowModel> Cameras { get; set; }
        public bool IsAutomaticUpdateEnabled { get; set; }
        public int ZoomFactor { get; set; }
        public DateTime EndDate { get; set; }

        public DateTime? LimitStart { get; set; }
        public DateTime? LimitEnd { get; set; }
    }
}
