/*
 * Finds timeline jump targets and matching recordings across a virtualized collection of timeline
 * pages, and it only ever looks at pages that are currently realized. Next/previous navigation
 * looks for an event start on the current page first and then on neighbouring realized pages. The
 * result is then moved onto a recording that covers it or starts just after it, or dropped to null
 * when none does. Models lacking a start or end are completed by following the same camera's equal
 * model across adjacent page keys. Recordings for an event are picked by full coverage first, then
 * by the largest overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using Client.Common.UI.DataVirtualization;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal static class RecordingAndEventExtensions
    {
        /// <summary>
        /// Returns null when there is no later event, and also when no recording lies near the
        /// found event.
        /// </summary>
        public static DateTime? GetNextPosition(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
        {
            var ev = pages.GetNextEventStart(currentPage, currentPageIndex, position);
            return GetPositionInRegardOfRecording(pages, ev);
        }
        public static DateTime? GetPreviousPosition(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
        {
            var ev = pages.GetPreviousEventStart(currentPage, currentPageIndex, position);
            return GetPositionInRegardOfRecording(pages, ev);
        }

        /// <summary>
        /// Only events starting strictly after position count, so an event exactly at position is
        /// skipped and repeated calls keep advancing. Realized pages with lower keys are consulted
        /// only when the current page's filtered events yield nothing.
        /// </summary>
        public static DateTime? GetNextEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
        {
            var nextEvent = currentPage.Rows
                                       .Select(r => r.FilteredEvents
                                                     .Where(e => e.Start > position))
                                       .Flatten()
                                       .OrderBy(e => e.Start)
                                       .FirstOrDefault();
            var ev = nextEvent?.Start;

            return ev ?? GetNextPageEventStart(pages, currentPageIndex, position);
        }
        /// <summary>
        /// Mirror of GetNextEventStart: takes the latest filtered event start strictly before
        /// position, otherwise falls back to realized pages with higher keys.
        /// </summary>
        public static DateTime? GetPreviousEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
        {
            var prevEvent = currentPage.Rows
                                       .Select(r => r.FilteredEvents
                                                     .Where(e => e.Start < position))
                                       .Flatten()
                                       .OrderByDescending(e => e.Start)
                                       .FirstOrDefault();
            var ev = prevEvent?.Start;

            return ev ?? GetPreviousPageEventStart(pages, currentPageIndex, position);
        }

        /// <summary>
        /// Returns an empty list, never null, when the inputs are null, the event's page is not
        /// realized, or no recording qualifies.
        /// </summary>
        public static IReadOnlyList<RecordingModel> GetRecordingsForEvent(this VirtualizingCollection<TimelinePageViewModel> pages, EventModel model, DateTime? limitStart, DateTime? limitEnd)
        {
            if (model == null
             || pages == null)
                return new List<RecordingModel>();

            // A key missing from the realized pages gives a default KeyValuePair whose Value is
            // null, so the null-conditional below turns that case into a null page.
            var estimatedPageIndex = TimelineHelper.ToPageIndex(model.PageStart + TimeSpan.FromMinutes(10));
            var page = pages.GetRealizedPages()
                            .FirstOrDefault(p => p.Key == estimatedPageIndex)
                            .Value
                            ?.FirstOrDefault();
            if (page == null)
                return new List<RecordingModel>();

            // Only the first row for the event's camera is used, and each of its recordings is
            // completed through GetRealRecordingModel within the same limits.
            var recordings = page.Rows?
                                 .FirstOrDefault(m => m?.Camera == model.Camera)?
                                 .Recordings?
                                 .Where(r => r != null)
                                 .Select(r => pages.GetRealRecordingModel(r, limitStart, limitEnd))
                                 .ToList();
            if (!(recordings?.Any() ?? false))
                return new List<RecordingModel>();

            // The event window is clamped to the limits, so for an event 10:00–10:10 with
            // limitStart 10:05 the window becomes 10:05–10:10.
            var start = model.StartInPage;

            if (limitStart != null
             && limitStart > model.StartInPage)
                start = limitStart.Value;

            var end = model.EndInPage;

            if (limitEnd != null
             && limitEnd < model.EndInPage)
                end = limitEnd.Value;

            // Every recording that fully spans the clamped window is returned, so this can yield
            // several recordings.
            var exactMatch = recordings.Where(r => r.StartInPage <= start && r.EndInPage >= end).ToList();
            if (exactMatch.Any())
                return exactMatch;

            // The fallback ranks by overlap with the unclamped event times, while the closeness
            // filter uses the clamped window.
            var bestMatch = recordings.Where(r => IsRecordingCloseToEvent(r, model, limitStart, limitEnd))
                                      .OrderByDescending(r => GetRecordingDurationInEvent(model, r))
                                      .FirstOrDefault();

            if (bestMatch != null)
                return new List<RecordingModel> { bestMatch };

            return new List<RecordingModel>();
        }

        /// <summary>
        /// A model with both Start and End set is returned as is. Otherwise each missing bound is
        /// filled from the equal model found on neighbouring pages, together with that page's
        /// PageStart or PageEnd.
        /// </summary>
        public static EventModel GetRealEventModel(this VirtualizingCollection<TimelinePageViewModel> pages, EventModel eventModel, DateTime? limitStart, DateTime? limitEnd)
        {
            if (eventModel.End.HasValue
             && eventModel.Start.HasValue)
            {
                return eventModel;
            }

            var first = pages.GetFirst(eventModel, limitStart);
            var last = pages.GetLast(eventModel, limitEnd);

            return new EventModel(eventModel.Camera,
                                  eventModel.EventType,
                                  first.Start,
                                  last.End,
                                  first.PageStart,
                                  last.PageEnd);
        }

        /// <summary>
        /// Null inputs and already complete models are returned unchanged, so callers may get back
        /// the same instance.
        /// </summary>
        public static RecordingModel GetRealRecordingModel(this VirtualizingCollection<TimelinePageViewModel> pages, RecordingModel recordingModel, DateTime? limitStart, DateTime? limitEnd)
        {
            if (pages == null
             || recordingModel == null
             || (recordingModel.End.HasValue && recordingModel.Start.HasValue))
            {
                return recordingModel;
            }

            var first = pages.GetFirst(recordingModel, limitStart);
            var last = pages.GetLast(recordingModel, limitEnd);

            return new RecordingModel(recordingModel.Camera,
                                      recordingModel.QualityLevel,
                                      first.Start,
                                      last.End,
                                      first.PageStart,
                                      last.PageEnd);
        }

        /// <summary>
        /// With an event at 10:00:05 and a recording starting at 10:00:05.6, the result is
        /// 10:00:05.6. With a recording from 09:59 covering the event, the event time itself is
        /// returned.
        /// </summary>
        private static DateTime? GetPositionInRegardOfRecording(VirtualizingCollection<TimelinePageViewModel> pages, DateTime? ev)
        {
            if (ev == null)
                return null;

            var rStart = GetRelatedRecordingStart(pages, ev.Value);

            if (rStart == null)
                return null;

            if (ev >= rStart)
                return ev;

            return rStart;
        }

        private static DateTime? GetRelatedRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, DateTime eventStart)
        {
            // A recording qualifies when it has not ended before eventStart and starts no more
            // than one second after it. Recordings that started earlier also pass, and the
            // earliest start wins.
            var threshold = TimeSpan.FromSeconds(1);
            return pages?.GetRealizedPages()
                        .SelectMany(p => p.Value)
                        .Where(p => p.Start <= eventStart && p.End >= eventStart)
                        .SelectMany(p => p.Rows.SelectMany(r => r.Recordings))
                        .Where(r => eventStart <= r.EndInPage && r.StartInPage - eventStart <= threshold)
                        .OrderBy(r => r.StartInPage)
                        .FirstOrDefault()?
                        .StartInPage;
        }

        /// <summary>
        /// Despite the ascending key order, the final sort by End decides. The result is the
        /// LastEventStart of the realized page, among those with higher keys, whose End is latest
        /// while still before position.
        /// </summary>
        private static DateTime? GetPreviousPageEventStart(VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
        {
            return pages?.GetRealizedPages()
                        .Where(p => p.Key > currentPageIndex)
                        .OrderBy(p => p.Key)
                        .Select(p => p.Value)
                        .SelectMany(p => p)
                        .Where(p => p.End < position
                                 && p.LastEventStart != null)
                        .OrderByDescending(p => p.End)
                        .FirstOrDefault()?
                        .LastEventStart;
        }

        /// <summary>
        /// Mirror of the previous method: among realized pages with lower keys, takes the
        /// FirstEventStart of the page that starts earliest after position.
        /// </summary>
        private static DateTime? GetNextPageEventStart(VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
        {
            return pages?.GetRealizedPages()
                        .Where(p => p.Key < currentPageIndex)
                        .OrderByDescending(p => p.Key)
                        .Select(p => p.Value)
                        .SelectMany(p => p)
                        .Where(p => p.Start > position
                                 && p.FirstEventStart != null)
                        .OrderBy(p => p.Start)
                        .FirstOrDefault()?
                        .FirstEventStart;
        }

        /// <summary>
        /// Overlap of the event and the recording. It is negative when they do not overlap, which
        /// only lowers that recording's rank.
        /// </summary>
        private static TimeSpan GetRecordingDurationInEvent(EventModel model, RecordingModel r)
        {
            return GetMin(model.EndInPage, r.EndInPage) - GetMax(model.StartInPage, r.StartInPage);
        }

        private static DateTime GetMin(DateTime time1, DateTime time2)
        {
            return time1 <= time2
                       ? time1
                       : time2;
        }

        private static DateTime GetMax(DateTime time1, DateTime time2)
        {
            return time1 >= time2
                       ? time1
                       : time2;
        }

        /// <summary>
        /// Closeness means the overlap with the clamped event window covers at least 80 percent of
        /// it. For an event 10:00–10:10 without limits, a recording 10:01–10:20 overlaps 9 minutes
        /// against 8 needed and qualifies, while one starting at 10:03 overlaps only 7 minutes and
        /// does not.
        /// </summary>
        private static bool IsRecordingCloseToEvent(RecordingModel recording, EventModel eventModel, DateTime? limitStart, DateTime? limitEnd)
        {
            var start = limitStart != null
                            ? GetMax(eventModel.StartInPage, limitStart.Value)
                            : eventModel.StartInPage;
            var rStart = GetMax(start, recording.StartInPage);
            var end = limitEnd != null
                          ? GetMin(eventModel.EndInPage, limitEnd.Value)
                          : eventModel.EndInPage;
            var rEnd = GetMin(end, recording.EndInPage);
            var eventDuration = end - start;
            return (rEnd - rStart).Ticks >= (0.8 * eventDuration.Ticks);
        }
    
        /// <summary>
        /// Recursively follows the same model onto the page at key + 1 until a Start is found. It
        /// stops early when that page is not realized, ends at or before limitStart, or holds no
        /// equal model, and then returns the last model reached.
        /// </summary>
        private static RecordingEventModelBase GetFirst(this VirtualizingCollection<TimelinePageViewModel> pages, RecordingEventModelBase original, DateTime? limitStart)
        {
            if (original.Start != null)
            {
                return original;
            }

            var pageStart = GetPageIndex(original.PageStart);
            var page = pages.GetRealizedPages()
                            .FirstOrDefault(p => p.Key == pageStart + 1)
                            .Value?
                            .FirstOrDefault();
            if (page != null
             && (limitStart == null
              || page.End > limitStart.Value))
            {
                // The match is found through GetEqualModel, which compares models with ==.
                var sameRow = page.GetEqualModel(original);
                if (sameRow != null)
                {
                    return pages.GetFirst(sameRow, limitStart);
                }
            }

            return original;
        }

        /// <summary>
        /// Mirror of GetFirst, moving to key - 1. It stops when that page starts at or after
        /// limitEnd.
        /// </summary>
        private static RecordingEventModelBase GetLast(this VirtualizingCollection<TimelinePageViewModel> pages, RecordingEventModelBase original, DateTime? limitEnd)
        {
            if (original.End != null)
            {
                return original;
            }

            var pageEnd = GetPageIndex(original.PageStart);
            var page = pages.GetRealizedPages()
                            .FirstOrDefault(p => p.Key == pageEnd - 1)
                            .Value?
                            .FirstOrDefault();
            if (page != null
             && (limitEnd == null
              || page.Start < limitEnd.Value))
            {
                var sameRow = page.GetEqualModel(original);
                if (sameRow != null)
                {
                    return pages.GetLast(sameRow, limitEnd);
                }
            }

            return original;
        }

        /// <summary>
        /// Uses the same ten-minute shift before conversion as GetRecordingsForEvent, so both
        /// resolve a page start to the same key.
        /// </summary>
        private static int GetPageIndex(DateTime pageStart)
        {
            return TimelineHelper.ToPageIndex(pageStart + TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// Searches only the first row for the camera, in Recordings or Events depending on the
        /// model's runtime type. Any other subtype yields null.
        /// </summary>
        private static RecordingEventModelBase GetEqualModel(this TimelinePageViewModel page, RecordingEventModelBase original)
        {
            switch (original)
            {
                case RecordingModel r:
                    var recordingRow = page.Rows.FirstOrDefault(row => row.Camera == original.Camera);
                    return recordingRow?.Recordings.FirstOrDefault(m => m == original);
                case EventModel e:
                    var eventRow = page.Rows.FirstOrDefault(row => row.Camera == original.Camera);
                    return eventRow?.Events.FirstOrDefault(m => m == original);
            }
            return null;
        }
    }
}
