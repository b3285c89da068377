using Client.Views.Tab.Playback.Settings;

using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// Events and recordings are sorted, and jump targets are computed once here. Later changes to
    /// TimelineFilter show in FilteredEvents but not in SortedEventStarts.
    /// </summary>
    public class TimeLineRowModel
    {
        private readonly IRecordingUserSettings recordingUserSettings;

        public TimeLineRowModel(IRecordingUserSettings recordingUserSettings, CameraModel camera, IReadOnlyList<EventModel> events, IReadOnlyList<RecordingModel> recordings)
        {
            this.recordingUserSettings = recordingUserSettings;
            Camera = camera;
            Events = events.OrderBy(e => e.StartInPage).ToList();
            Recordings = recordings.OrderBy(e => e.StartInPage).ToList();

            SortedVisibleRecordingStarts = GetSortedVisibleRecordingStarts();
            SortedEventStarts = GetSortedEventStarts();
        }

        public CameraModel Camera { get; }

        public IList<EventModel> Events { get; }
        public IReadOnlyList<RecordingModel> Recordings { get; }

        /// <summary>
        /// A sorted list of starting DateTimes for all visible recordings, used for navigating timelines between recordings in timelines.
        /// </summary>
        public IReadOnlyList<DateTime> SortedVisibleRecordingStarts { get; }
        /// <summary>
        /// A sorted list of starting DateTimes for all events, used for navigating timelines between events in timelines.
        /// </summary>
        public IReadOnlyList<DateTime> SortedEventStarts { get; }

        /// <summary>
        /// Keeps an event when at least one of its filter types is outside TimelineFilter. An event
        /// with no filter types is never kept.
        /// </summary>
        public IReadOnlyList<EventModel> FilteredEvents => Events.Where(e => e.FilterTypes.Except(recordingUserSettings.TimelineFilter).Any()).ToList();

        public IReadOnlyList<(DateTime Start, DateTime End)> HiddenTimeRanges =>
            this.Recordings.Where(r => r is { IsHidden: true })
                .Select(r => (r.StartInPage, r.EndInPage)).ToList();

        /// <summary>
        /// We prevent jumping to the start of each individual recordings when we show timeline and jump to first visible event
        /// We only get the start of new recordings.
        /// </summary>
        private List<DateTime> GetSortedVisibleRecordingStarts()
        {
            var hiddenRanges = this.Recordings.Where(r => r is { IsHidden: true })
                .Select(r => (Start: r.StartInPage, End: r.EndInPage)).ToList();
            var visibles = this.Recordings
                .Where(r => r is { IsHidden: false })
                .OrderBy(r => r.StartInPage)
                .ToList();

            if (!visibles.Any())
                return new List<DateTime>();

            var returns = new List<DateTime>();
            var currentStart = this.Recordings.First(r => r is not null).PageStart;

            foreach (var visibleRecording in visibles)
            {
                // A start counts only if it lies past everything covered so far, so overlapping or
                // touching recordings give one target. With page start 9:00 and recordings
                // 10:00–10:05, 10:03–10:10 and 10:10–10:20, only 10:00 is kept.
                if (visibleRecording.StartInPage > currentStart)
                    returns.Add(visibleRecording.StartInPage);

                if (currentStart < visibleRecording.EndInPage)
                    currentStart = visibleRecording.EndInPage;
            }

            // The first visible start is added even at or before page start, but only when some
            // other start was found.
            if (returns.Count > 0 && visibles.Count > 0 && !returns.Contains(visibles[0].StartInPage))
                returns.Add(visibles[0].StartInPage);

            // Remove remaining starts within hidden ranges
            returns.RemoveAll(start => hiddenRanges.Any(hr => start >= hr.Start && start < hr.End));

            // The first start may have been appended last, so the list is sorted again.
            returns.Sort();
            return returns;
        }

        private List<DateTime> GetSortedEventStarts()
        {
            var hiddenRanges = HiddenTimeRanges;

            // Hidden ranges are half-open, so an event at a range's end is kept. Distinct gives
            // one target per instant.
            return this.FilteredEvents
                .Where(e => e.Start.HasValue && !e.IsHidden)
                .Select(e => e.Start!.Value)
                .Where(s => !hiddenRanges.Any(lr => s >= lr.Start && s < lr.End))
                .Distinct()
                .OrderBy(s => s)
                .ToList();
        }
    }
}
