using Client.Common.UI.Controls.TimeLine.Private;
using Client.Common.UI.DataVirtualization;
using JetBrains.Annotations;

namespace Client.Common.UI.Controls.TimeLine;

/// <summary>
///     Extensions methods for recordings and events.
/// </summary>
public static class RecordingAndEventExtensions
{
    /// <summary>
    ///     Get recordings for an certain event.
    /// </summary>
    /// <param name="allRecordings">All available recordings</param>
    /// <param name="model">The event model</param>
    /// <param name="limitStart">Lower time limit of the timeline. Only relevant if event starts before timeline start.</param>
    /// <param name="limitEnd">Upper time limit of the timeline. Only relevant if event ends after timeline end.</param>
    public static IReadOnlyList<RecordingModel> GetRecordingsForEvent(
        [CanBeNull] this IReadOnlyList<RecordingModel> allRecordings,
        [CanBeNull] EventModel model,
        DateTime? limitStart,
        DateTime? limitEnd)
    {
        // This method never returns null; a null or empty input yields a new empty list.
        if (model == null || allRecordings == null || !allRecordings.Any ())
        {
            return new List<RecordingModel> ();
        }

        // StartInPage and EndInPage are used because Start and End can be null for pieces split
        // across pages.
        var startTime = model.StartInPage;
        var endTime = model.EndInPage;

        // If the event start is before the timeline start, use the timeline start for contains check instead.
        if (limitStart.HasValue && limitStart > model.StartInPage)
        {
            startTime = limitStart.Value;
        }

        // If the event end is after the timeline end, use the timeline end for contains check instead.
        if (limitEnd.HasValue && limitEnd < model.EndInPage)
        {
            endTime = limitEnd.Value;
        }

        // If there are recordings that are containing the whole event, return them.
        var containingRecordings = allRecordings
            .Where(r => r.StartInPage <= startTime && r.EndInPage >= endTime)
            .Where(r => r.Camera == model.Camera)
            .ToList();
        if (containingRecordings.Any())
        {
            return containingRecordings;
        }

        // Try to use camera fallback from recordings where the event is close to recording length.
        var singleRecording = allRecordings
            .Where(r => IsRecordingCloseToEvent(r, model, limitStart, limitEnd))
            .OrderByDescending (r => GetRecordingDurationInEvent (model, r))
            .FirstOrDefault();
        if (singleRecording != null)
        {
            return new List<RecordingModel>
            {
                singleRecording
            };
        }

        // No other option: no recordings available
        return new List<RecordingModel>();
    }

    internal static DateTime? GetNextDurationEventPosition(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        return pages.GetNextEventStart(currentPage, currentPageIndex, position);
    }

    /// <summary>
    /// Get next event or recording start position in other pages from the given position.
    /// </summary>
    internal static DateTime? GetNextPageEventOrRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        // Only other pages are searched here, never the current one.
        var eventStart = pages.GetNextPageEventStart(currentPageIndex, position);
        var recordingStart = pages.GetNextPageRecordingStart(currentPageIndex, position);

        // Min over nullable values skips nulls and is null only when both are null. For example,
        // event null and recording 10:05 gives 10:05.
        return new DateTime?[] { eventStart, recordingStart }.Min();
    }

    /// <summary>
    /// Get next event or recording start position from the given position.
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding event start is in another page, it will NOT be returned.
    internal static DateTime? GetNextEventOrRecordingPosition(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        var eventStart = pages.GetNextEventStart(currentPage, currentPageIndex, position);
        var recordingStart = pages.GetNextRecordingStart(currentPage, currentPageIndex, position);

        return new DateTime?[] { eventStart, recordingStart }.Min();
    }

    internal static DateTime? GetPreviousDurationEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        return pages.GetPreviousEventStart(currentPage, currentPageIndex, position);
    }

    /// <summary>
    /// Get previous event or recording start position in other pages from the given position.
    /// </summary>
    internal static DateTime? GetPreviousPageEventOrRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        var eventStart = pages.GetPreviousPageEventStart(currentPageIndex, position);
        var recordingStart = pages.GetPreviousPageRecordingStart(currentPageIndex, position);

        // Max skips nulls the same way, so the later of the two previous starts is returned.
        return new DateTime?[] { eventStart, recordingStart }.Max();
    }

    /// <summary>
    /// Get previous event or recording start position from the given position.
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding event start is in another page, it will NOT be returned.
    internal static DateTime? GetPreviousEventOrRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        var eventStart = pages.GetPreviousEventStart(currentPage, currentPageIndex, position);
        var recordingStart = pages.GetPreviousRecordingStart(currentPage, currentPageIndex, position);

        return new DateTime?[] { eventStart, recordingStart }.Max();
    }

    /// <summary>
    /// Get next event start position from the given position
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding event start is in another page, it will NOT be returned.
    internal static DateTime? GetNextEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        // Each row's list is assumed ascending, so the first value after position is that row's
        // next start, and the earliest across rows wins. default(DateTime) marks a row with none,
        // so a start at DateTime.MinValue counts as absent.
        var start = currentPage
            .Rows
            .Select(r => r.SortedEventStarts.Where(t => t > position).FirstOrDefault())
            .Where(t => t != default(DateTime))
            .OrderBy(t => t)
            .FirstOrDefault();

        if (start == default(DateTime))
        {
            // Nothing later on this page, so the search continues with the other realized pages.
            return pages.GetNextPageEventStart(currentPageIndex, position);
        }

        return start;
    }

    /// <summary>
    /// Get next recording start position from the given position
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding recording start is in another page, it will NOT be returned.
    internal static DateTime? GetNextRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        var start = currentPage
            .Rows
            .Select(r => r.SortedVisibleRecordingStarts.Where(t => t > position).FirstOrDefault())
            .Where(t => t != default(DateTime))
            .OrderBy(t => t)
            .FirstOrDefault();

        if (start == default(DateTime))
        {
            return pages.GetNextPageRecordingStart(currentPageIndex, position);
        }

        return start;
    }

    /// <summary>
    /// Get previous event start position from the given position
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding event start is in another page, it will NOT be returned.
    internal static DateTime? GetPreviousEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        // LastOrDefault on an ascending list gives each row's latest start before position, and
        // the latest across rows wins.
        var start = currentPage
            .Rows
            .Select(r => r.SortedEventStarts.LastOrDefault (t => t < position))
            .Where(t => t != default(DateTime))
            .OrderByDescending(t => t)
            .FirstOrDefault();

        if (start == default(DateTime))
        {
            return pages.GetPreviousPageEventStart(currentPageIndex, position);
        }

        return start;
    }

    /// <summary>
    /// Get previous recording start position from the given position
    /// </summary>
    /// This methods assumes that the position is within the current page - if the corresponding recording start is in another page, it will NOT be returned.
    internal static DateTime? GetPreviousRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage, int currentPageIndex, DateTime position)
    {
        var start = currentPage
            .Rows
            .Select(r => r.SortedVisibleRecordingStarts.LastOrDefault(t => t < position))
            .Where(t => t != default(DateTime))
            .OrderByDescending(t => t)
            .FirstOrDefault();

        if (start == default(DateTime))
        {
            return pages.GetPreviousPageRecordingStart(currentPageIndex, position);
        }

        return start;
    }

    /// <summary>
    /// Get previous recording end for empty recordings in the given page
    /// </summary>
    internal static DateTime? GetPreviousRecordingEnd(this VirtualizingCollection<TimelinePageViewModel> pages, TimelinePageViewModel currentPage)
    {
        if (currentPage.Rows.Any(r => r.Recordings.Any(e => e.End == null)))
        {
            return null;
        }

        return currentPage
            .Rows
            .SelectMany (r => r.Recordings)
            .OrderByDescending (e => e.End)
            .FirstOrDefault()?.End;
    }

    /// <summary>
    /// Try to determine full event model, including potential start from previous pages and end from next pages.
    /// </summary>
    /// <param name="pages">Pages collection to fetch data from other pages, if necessary</param>
    /// <param name="eventModel">The original model with potential lack of start or end</param>
    /// <param name="limitStart">Start of pages range - using this will stop the search for a start</param>
    /// <param name="limitEnd">End of pages range - using this will stop the search for an end</param>
    /// <returns>A new model with start and end (if available)</returns>
    internal static EventModel GetRealEventModel(this VirtualizingCollection<TimelinePageViewModel> pages, EventModel eventModel, DateTime? limitStart, DateTime? limitEnd)
    {
        // The original model is already complete and no investigation needed
        if (eventModel.End != null && eventModel.Start != null)
        {
            // A complete model is returned as the same instance, without reading any page.
            return eventModel;
        }

        var first = pages.GetFirst(eventModel, limitStart);
        var last = pages.GetLast(eventModel, limitEnd);

        // There is no unfinished Start or End -> model does not need to be changed
        if (first == last && first == eventModel)
        {
            return eventModel;
        }

        // Otherwise, create a new model from original values and new Start and End values.
        if (eventModel.RecordedEventType == null)
        {
            // Without a RecordedEventType only camera, event type, times and page bounds are
            // passed; Id, description and the other fields are not.
            return new EventModel(
                    eventModel.Camera,
                    eventModel.EventType,
                    first.Start,
                    last.End,
                    first.PageStart,
                    last.PageEnd);
        }
        else
        {
            return new EventModel(
                    eventModel.Id,
                    eventModel.Camera,
                    eventModel.RecordedEventType,
                    first.Start,
                    last.End,
                    first.PageStart,
                    last.PageEnd,
                    eventModel.TriggerType,
                    eventModel.EventCategories,
                    eventModel.CoordinatesOn,
                    eventModel.CoordinatesOff,
                    eventModel.Description,
                    eventModel.IsHidden);
        }
    }

    /// <summary>
    /// Try to determine full recording model, including potential start from previous pages and end from next pages.
    /// </summary>
    /// <param name="pages">Pages collection to fetch data from other pages, if necessary</param>
    /// <param name="recordingModel">The original model with potential lack of start or end</param>
    /// <param name="limitStart">Start of pages range - using this will stop the search for a start</param>
    /// <param name="limitEnd">End of pages range - using this will stop the search for an end</param>
    /// <returns>A new model with start and end (if available)</returns>
    internal static RecordingModel GetRealRecordingModel(this VirtualizingCollection<TimelinePageViewModel> pages, RecordingModel recordingModel, DateTime? limitStart, DateTime? limitEnd)
    {
        // && binds tighter than ||. The model is returned unchanged when pages or model is null,
        // or when both Start and End are set.
        if (pages == null || recordingModel == null || recordingModel.End != null && recordingModel.Start != null)
        {
            return recordingModel;
        }

        // Unlike GetRealEventModel, a new model is always built here, even when no neighbour piece
        // was found, so Start or End can still be null.
        var first = pages.GetFirst(recordingModel, limitStart);
        var last = pages.GetLast(recordingModel, limitEnd);

        // Otherwise, create a new model from original values and new Start and End values.
        return new RecordingModel(recordingModel.Camera, recordingModel.ExtendedRecordingId.InternalValue, recordingModel.QualityLevel, recordingModel.VideoTrackDto, recordingModel.AudioTrackDto, first.Start, last.End, first.PageStart, last.PageEnd, recordingModel.IsHidden);
    }

    /// <summary>
    /// Get previous event start position from other pages
    /// </summary>
    internal static DateTime? GetPreviousPageEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        // Keys above the current index are earlier pages. Only the page with the latest End not
        // after position is used, and its LastDurationEventStart is returned as is, null included.
        return pages?
            .GetRealizedPages()
            .Where(p => p.Key > currentPageIndex)
            .OrderBy(p => p.Key)
            .SelectMany(p => p.Value)
            .Where(p => p.End <= position)
            .OrderByDescending(p => p.End)
            .FirstOrDefault()
            ?.LastDurationEventStart;
    }

    /// <summary>
    /// Get previous recording start position from other pages
    /// </summary>
    internal static DateTime? GetPreviousPageRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        if (pages == null)
        {
            return null;
        }

        return pages
            .GetRealizedPages()
            .Where(p => p.Key > currentPageIndex)
            .OrderBy(p => p.Key)
            .SelectMany(p => p.Value)
            .Where(p => p.End <= position)
            .OrderByDescending(p => p.End)
            .FirstOrDefault()
            ?.LastRecordingStart;
    }

    /// <summary>
    /// Get next event start position from other pages
    /// </summary>
    internal static DateTime? GetNextPageEventStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        if (pages == null)
        {
            return null;
        }

        // Keys below the current index are later pages. Only pages starting at or after position
        // are considered, and the earliest start among them wins.
        return pages
            .GetRealizedPages()
            .Where(p => p.Key < currentPageIndex)
            .OrderByDescending(p => p.Key)
            .SelectMany(p => p.Value)
            .Where(p => p.Start >= position)
            .Select(p => GetNextPageStartInPage(p, row => row.SortedEventStarts, p.FirstDurationEventStart, position))
            .Where(t => t.HasValue == true)
            .Select(t => t.Value)
            .OrderBy(t => t)
            .Cast<DateTime?>()
            .FirstOrDefault();
    }

    /// <summary>
    /// Get next recording start position from other pages
    /// </summary>
    internal static DateTime? GetNextPageRecordingStart(this VirtualizingCollection<TimelinePageViewModel> pages, int currentPageIndex, DateTime position)
    {
        if (pages == null)
        {
            return null;
        }

        return pages
            .GetRealizedPages()
            .Where(p => p.Key < currentPageIndex)
            .OrderByDescending(p => p.Key)
            .SelectMany(p => p.Value)
            .Where(p => p.Start >= position)
            .Select(p => GetNextPageStartInPage(p, row => row.SortedVisibleRecordingStarts, p.FirstRecordingStart, position))
            .Where(t => t.HasValue == true)
            .Select(t => t.Value)
            .OrderBy(t => t)
            .Cast<DateTime?>()
            .FirstOrDefault();
    }

    private static DateTime? GetNextPageStartInPage(
        TimelinePageViewModel page,
        Func<TimeLineRowModel, IReadOnlyList<DateTime>> getRowStarts,
        DateTime? firstPageStart,
        DateTime position)
    {
        // For each row, takes the first start after position, which assumes the row lists are
        // sorted ascending. The earliest over all rows wins.
        var firstRowStart = page
            .Rows
            .Select(row => getRowStarts(row).Where(t => t > position).FirstOrDefault())
            .Where(t => t != default(DateTime))
            .OrderBy(t => t)
            .FirstOrDefault();

        // If no row has a start after position, the page-level start is used. A null
        // firstPageStart compares false and yields null.
        if (firstRowStart != default(DateTime))
        {
            return firstRowStart;
        }

        // use the first page start if it is after the position
        return firstPageStart > position
            ? firstPageStart
            : null;
    }

    private static TimeSpan GetRecordingDurationInEvent(EventModel model, RecordingModel r)
    {
        // Gives the overlap length, which is negative when the two do not intersect. For example,
        // event 10:00–10:10 and recording 10:05–10:20 give 5 minutes.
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

    private static bool IsRecordingCloseToEvent(
        RecordingModel recording,
        EventModel eventModel,
        DateTime? limitStart,
        DateTime? limitEnd)
    {
        // The event is first clamped to the limits, as in GetRecordingsForEvent, so only the part
        // on the timeline must be covered.
        var eventStart = limitStart == null
            ? eventModel.StartInPage
            : GetMax(eventModel.StartInPage, limitStart.Value);
        var start = GetMax(eventStart, recording.StartInPage);
        var eventEnd = limitEnd == null
            ? eventModel.EndInPage
            : GetMin(eventModel.EndInPage, limitEnd.Value);
        var end = GetMin(eventEnd, recording.EndInPage);

        var eventDuration = eventEnd - eventStart;
        var overlapDuration = end - start;
        // Passes when the overlap covers at least 80% of the clamped event. For example, event
        // 10:00–10:10 and recording 09:58–10:08 overlap 8 of 10 minutes and pass. A disjoint
        // recording gives a negative overlap and fails, and a zero-length event passes for any
        // recording whose overlap is not negative.
        return overlapDuration.Ticks >= 0.8 * eventDuration.Ticks;
    }

    /// <summary>
    /// Get full start of event.
    /// Check for current start of originalModel and get recursive start for originalModel from previous pages if Start==null.
    /// </summary>
    private static RecordingEventModelBase GetFirst(
        this VirtualizingCollection<TimelinePageViewModel> pages,
        RecordingEventModelBase original,
        DateTime? limitStart)
    {
        if (original.Start != null)
        {
            return original;
        }

        // Page keys grow toward the past, since the previous-page lookups use Key >
        // currentPageIndex. Adding one therefore steps to the page before the one this piece
        // starts in.
        var currentPageIndex = GetPageIndex(original.PageStart) + 1;
        // Only realized pages are searched. If the neighbouring page is not loaded, the chain
        // stops here and the partial model is returned.
        var page = pages.GetRealizedPages().FirstOrDefault(p => p.Key == currentPageIndex).Value?.FirstOrDefault();
        if (page != null && (!limitStart.HasValue || page.End > limitStart.Value))
        {
            var eventModel = page.GetEqualModel(original);
            if (eventModel != null)
            {
                // Recursion ends when a piece has a Start, when the neighbour is not realized,
                // when it lies entirely before limitStart, or when it holds no equal model.
                return GetFirst(pages, eventModel, limitStart);
            }
        }

        return original;
    }

    /// <summary>
    /// Get full end of event.
    /// Check for current end of originalModel and get recursive end for originalModel from next pages if End==null.
    /// </summary>
    private static RecordingEventModelBase GetLast(
        this VirtualizingCollection<TimelinePageViewModel> pages,
        RecordingEventModelBase original,
        DateTime? limitEnd)
    {
        if (original.End != null)
        {
            return original;
        }

        // Subtracting one steps to the later page, again counted from where this piece starts.
        var currentPageIndex = GetPageIndex(original.PageStart) - 1;
        var page = pages.GetRealizedPages().FirstOrDefault(p => p.Key == currentPageIndex).Value?.FirstOrDefault();
        if (page != null && (!limitEnd.HasValue || page.Start < limitEnd.Value))
        {
            var eventModel = page.GetEqualModel(original);
            if (eventModel != null)
            {
                return GetLast(pages, eventModel, limitEnd);
            }
        }

        return original;
    }

    private static int GetPageIndex(DateTime pageStart)
    {
        // GetFirst and GetLast step one index from this result. Changing the offset or ToPageIndex
        // shifts which neighbouring page they read.
        return TimelineHelper.ToPageIndex(pageStart + TimeSpan.FromMinutes(10d));
    }

    /// <summary>
    /// Get full version of model from page.
    /// If model with same Camera and same event/recording type is found in page, the model from page is returned,
    /// otherwise null.
    /// </summary>
    private static RecordingEventModelBase GetEqualModel(this TimelinePageViewModel page, RecordingEventModelBase original)
    {
        switch (original)
        {
            // Any other model type falls through to null, which stops the search in GetFirst and
            // GetLast.
            case RecordingModel:
            {
                var row = page.Rows.FirstOrDefault(r => r.Camera == original.Camera);
                // The == operator on the models decides which piece on the neighbouring page
                // counts as the same recording, not the camera alone.
                return row?.Recordings.FirstOrDefault(m => m == original);
            }
            case EventModel:
            {
                var row = page.Rows.FirstOrDefault(r => r.Camera == original.Camera);
                return row?.Events.FirstOrDefault(m => m == original);
            }
        }

        return null;
    }
}
