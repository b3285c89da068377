/*
 * Holds one timeline page, the range from Start to End, and builds one row of events and
 * recordings for each camera in the shared State. With automatic update enabled, rows come from
 * two recording facade searches run together. Otherwise they are filtered from the static
 * recordings and events already held in State. Each load cancels the previous one through a fresh
 * cancellation source and runs through a static throttler shared by every page. After a load,
 * EndOfEvents, FirstEventStart and LastEventStart are derived from the rows, and a redraw is
 * queued on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using Client.Views.Navigation.Playback.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    internal class TimelinePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so one throttler, constructed with 2, is shared by every page instance.
        /// </summary>
        private static readonly TaskThrottler Throttler = new TaskThrottler(2);
        
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IRecordingFacade recordingFacade;
        /// <summary>
        /// Source for the load in flight; LoadPage replaces it and Cancel clears it.
        /// </summary>
        private CancellationTokenSource cts;

        public TimelinePageViewModel(IRecordingUserSettings recordingUserSettings, IDispatcherService dispatcherService, IRecordingFacade recordingFacade)
        {
            this.recordingUserSettings = recordingUserSettings;
            this.dispatcherService = dispatcherService;
            this.recordingFacade = recordingFacade;

            Rows = new List<TimeLineRowModel>();
        }

        public IConcurrentObservableCollection<string> TimelineFilter => recordingUserSettings.TimelineFilter;

        public DateTime? EndOfEvents { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public TimelineState State { get; set; }

        public DateTime? FirstEventStart { get; set; }

        public DateTime? LastEventStart { get; set; }

        public bool IsLoading
        {
            get => Get<bool>(nameof(IsLoading));
            set => Set(value, nameof(IsLoading));
        }

        public bool IsLoaded
        {
            get => Get<bool>(nameof(IsLoaded));
            set => Set(value, nameof(IsLoaded));
        }

        public bool HasError
        {
            get => Get<bool>(nameof(HasError));
            set => Set(value, nameof(HasError));
        }

        /// <summary>
        /// True when the state's end date lies before this page, e.g. end date 10:00 and page
        /// 11:00-12:00; such a page has nothing to load.
        /// </summary>
        public bool IsInFuture => State.EndDate < Start;

        public bool IsLastFetchedPage
        {
            get
            {
                // EndDate must fall in [Start, End), so an end date exactly at End belongs to the
                // next page, not this one.
                return State.IsAutomaticUpdateEnabled &&
                       State.EndDate >= Start &&
                       State.EndDate < End;
            }
        }

        public IReadOnlyList<TimeLineRowModel> Rows { get; set; }

        public void Cancel()
        {
            // The running load keeps its own token, so it stops at its next cancellation check.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        public void UpdateIfNeeded(bool doCleanup = false)
        {
            // With no cameras there are no rows to build.
            if (!State.Cameras.Any())
            {
                // do nothing
                return;
            }

            // update range if there is nothing there we want to show
            if (!IsInFuture && !IsLoading && (EndOfEvents != null || !IsLoaded) && (!IsLastFetchedPage || EndOfEvents == null || State.EndDate > EndOfEvents))
            {
                // A load happens only if the page is neither in the future nor loading, and is
                // either unloaded or has a known EndOfEvents. It also needs to be off the last
                // fetched page, to have no EndOfEvents, or to have an EndDate past it. E.g.
                // EndOfEvents 10:05 and EndDate 10:06 reloads, while a loaded page with null
                // EndOfEvents does not.
                LoadPage();
            }
            else if (doCleanup)
            {
                // Otherwise only the already loaded events are trimmed against the current end
                // date, with no fetch.
                CleanUp();
            }
        }

        /// <summary>
        /// Unlike UpdateIfNeeded, this reloads whenever the page is neither in the future nor
        /// loading, even if it is already loaded.
        /// </summary>
        public void Update()
        {
            if (!State.Cameras.Any())
            {
                // do nothing
                return;
            }

            
            if (IsInFuture || IsLoading)
            {
                // no need to load anything?
                return;
            }

            LoadPage();
        }

        public IReadOnlyList<SelectionModel> GetRelevantSelections(Common.Cameras.Data.CameraModel camera)
        {
            // Always order so that motion is rendered first and thus put on bottom
            lock (State.Selections)
            {
                // Returns only this camera's selections that overlap the page, ordered by
                // EventType descending, or an empty list if the camera has no entry. The lock
                // covers this read against other code that locks the same dictionary.
                return State.Selections.ContainsKey(camera)
                     ? State.Selections[camera].Where(s => TimelineHelper.IsInsideRange(s.Start, s.End, Start, End)).OrderByDescending(s => s.EventType).ToList()
                     : new List<SelectionModel>();
            }
        }

        public IReadOnlyList<TimelineIcon> GetRelevantIcons(Common.Cameras.Data.CameraModel camera)
        {
            // Keeps icons of this camera whose position lies within Start..End inclusive, sorted
            // by FilterType descending; State.Icons is read without a lock.
            var cameraId = new CameraId(camera);
            // Always order so that motion is rendered first and thus put on bottom
            return State.Icons.Where(icon => icon.CameraId == cameraId && icon.Position >= Start && icon.Position <= End).OrderByDescending(s => s.FilterType).ToList();
        }

        public bool HasEventSelections()
        {
            lock (State.Selections)
            {
                // A camera with no entry in Selections counts as having none.
                return Rows.Any(r => State.Selections.ContainsKey(r.Camera) && State.Selections[r.Camera].Any());
            }
        }

        public void InvalidateVisual()
        {
            if (IsLoading)
            {
                // Don't invalidate while we're loading since rendering can cause some odd freeze.
                return;
            }

            // Queued at Render priority on the UI thread, so this can be called from the
            // background load; nothing happens when View or its element is absent.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                (View?.Element as UIElement)?.InvalidateVisual();
            }, DispatcherPriority.Render);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            if (IsLoaded)
            {
                // The filter handler is detached while unloaded, so a loaded page recomputes its
                // first and last event starts here.
                UpdateLastFirstEventInPage();
            }

            UpdateIfNeeded();
            TimelineFilter.CollectionChanged += OnFilterCollectionChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            TimelineFilter.CollectionChanged -= OnFilterCollectionChanged;
        }

        private void LoadPage()
        {
            // Cancels any load in flight so that only the latest load sets Rows.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();

            // capture the token instead of the source to avoid problems if Update is called while executing
            var ct = cts.Token;

            // On the last fetched page, EndOfEvents is reset to the state's end date and the
            // search stops there; on other pages it is null and the search runs to End.
            this.EndOfEvents = this.IsLastFetchedPage ? this.State.EndDate : (DateTime?)null;
            // Set synchronously, so that calls made before the throttled task starts see the page
            // as loading and do not start another load.
            IsLoading = true;
            Throttler.Run(() => LoadPageAsync(ct), TaskPriority.Normal).FailOnFaulted();
        }

        private async Task LoadPageAsync(CancellationToken ct)
        {
            // Checked again because State may change while the task waits in the throttler.
            if (IsInFuture || State?.Cameras == null || !State.Cameras.Any())
            {
                // Abort!
                IsLoading = false;
                return;
            }

            try
            {
                // A load cancelled while queued ends here; the OperationCanceledException handler
                // swallows it and the finally block still clears IsLoading.
                ct.ThrowIfCancellationRequested();

                Log.Debug("Controlevent - Loading timeline page {0} - {1}", Start, End);

                IsLoading = true;
                HasError = false;

                IReadOnlyList<TimeLineRowModel> rows;
                if (State.IsAutomaticUpdateEnabled)
                {
                    var end = this.EndOfEvents ?? End;
                    // Cameras without an id are left out of the searches; CreateTimelineRowModels
                    // still builds a row for every camera in State.
                    var ids = State.Cameras.Where(c => c.Camera.Id != null).Select(c => new IdDto(c.Camera.ServerId, (int)c.Camera.Id)).ToList();

                    var tasks = new List<Task>
                    {
                        recordingFacade.SearchEventBlocksAsync(ids, Start, end, ct),
                        recordingFacade.SearchRecordedMediaAsync(ids, Start, end, false, ct),
                    };

                    // Both searches run concurrently; each typed result is then read from its
                    // completed task by its position in the list.
                    await Task.WhenAll(tasks);

                    ct.ThrowIfCancellationRequested();

                    var eventBlockDtos = await (Task<IReadOnlyList<EventBlockDto>>)tasks[0];
                    var recordedMediaDtos = await (Task<IReadOnlyList<RecordedMediaDto>>)tasks[1];
                    rows = CreateTimelineRowModels(eventBlockDtos, recordedMediaDtos);
                }
                else
                {
                    var recordings = State.StaticRecordings.Where(r => TimelineHelper.IsInsideRange(Start, End, r.StartInPage, r.EndInPage)).ToList();
                    var events = State.StaticEvents.Where(e => TimelineHelper.IsInsideRange(Start, End, e.StartInPage, e.EndInPage)).ToList();
                    // Events and recordings are matched to cameras by reference, and rows follow
                    // the order of State.Cameras.
                    rows = State.Cameras.Select(c => new TimeLineRowModel(recordingUserSettings, c.Camera, events.Where(e => e.Camera == c.Camera).ToList(), recordings.Where(e => e.Camera == c.Camera).ToList())).OrderBy(row => State.Cameras.IndexOf(c => c.Camera == row.Camera)).ToList();
                }

                // Runs before Rows is replaced, so EndOfEvents is computed from the new rows.
                RefreshEndOfEvents(rows);

                Rows = rows;

                UpdateLastFirstEventInPage();
                IsLoaded = true;
            }
            catch (OperationCanceledException)
            {
                // just die
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A failed page is marked as errored and not loaded, so UpdateIfNeeded treats it
                // as unloaded.
                HasError = true;
                IsLoaded = false;
                Log.Warn(ex);
            }
            finally
            {
                IsLoading = false;
                // Runs after IsLoading is cleared, because InvalidateVisual does nothing while
                // loading.
                InvalidateVisual();
            }
        }

        private void RefreshEndOfEvents(IEnumerable<TimeLineRowModel> rows)
        {
            // On the last fetched page, EndOfEvents only moves forward to the latest event end.
            // E.g. 10:05 stays when the events end at 10:03 and becomes 10:07 when they end at
            // 10:07. A null value takes the latest end, or stays null if there are no events.
            // Other pages clear it.
            if (IsLastFetchedPage)
            {
                var lastEventEnd = rows.Select(r => r.Events).Flatten().OrderByDescending(ev => ev.End).FirstOrDefault();

                if (EndOfEvents == null || (lastEventEnd != null && EndOfEvents.Value < lastEventEnd.End))
                {
                    EndOfEvents = lastEventEnd?.End;
                }
            }
            else
            {
                EndOfEvents = null;
            }
        }

        private IReadOnlyList<TimeLineRowModel> CreateTimelineRowModels(IReadOnlyList<EventBlockDto> eventBlockDtos, IReadOnlyList<RecordedMediaDto> recordedMediaDtos)
        {
            var eventGroupings = eventBlockDtos.GroupBy(dto => dto.CameraId).ToList();
            var recordingGrouping = recordedMediaDtos.GroupBy(dto => dto.CameraId).ToList();

            var rows = new List<TimeLineRowModel>();
            foreach (var camera in State.Cameras)
            {
                // A grouping matches only when both camera id and server id agree; a camera
                // without results gets empty lists.
                var eventBlocks = eventGroupings.FirstOrDefault(g => g.Key.Id == camera.Camera.Id && g.Key.ServerId == camera.Camera.ServerId)?.ToList() ?? new List<EventBlockDto>();
                var recordings = recordingGrouping.FirstOrDefault(g => g.Key.Id == camera.Camera.Id && g.Key.ServerId == camera.Camera.ServerId)?.ToList() ?? new List<RecordedMediaDto>();

                rows.Add(new TimeLineRowModel(recordingUserSettings, camera.Camera, TimelineConverter.ToEventModels(camera.Camera, eventBlocks, Start, End), TimelineConverter.ToRecordingModels(camera.Camera, recordings, Start, End)));
            }

            return rows.OrderBy(row => State.Cameras.IndexOf(c => c.Camera == row.Camera)).ToList();
        }

        private void UpdateLastFirstEventInPage()
        {
            // Built from FilteredEvents, so the timeline filter affects both values; events
            // without a start are skipped, and both values are null when none remain.
            FirstEventStart = Rows.SelectMany(r => r.FilteredEvents.Where(e => e.Start != null)).OrderBy(ev => ev.Start).FirstOrDefault()?.Start;
            LastEventStart = Rows.SelectMany(r => r.FilteredEvents.Where(e => e.Start != null)).OrderByDescending(ev => ev.Start).FirstOrDefault()?.Start;
        }

        private void CleanUp()
        {
            // Only loaded, automatically updated pages that have cameras are trimmed.
            if (IsInFuture || IsLoading || State?.Cameras == null || !State.Cameras.Any() || !State.IsAutomaticUpdateEnabled)
            {
                return;
            }

            var shouldInvalidateVisual = false;
            var endDate = State.EndDate;
            foreach (var timelineRowModel in Rows)
            {
                // Iterates over a copy so that removing from Events inside the loop does not break
                // the enumeration.
                foreach (var ev in timelineRowModel.Events.ToList())
                {
                    // easiest way to check if the event need to be changed is if it's in the limit
                    // we tell it to check with our end date, not the page end date
                    var isEventInTimelineLimit = PageHelper.IsEventInTimelineLimit(endDate,
                                                                                   timelineRowModel.Camera,
                                                                                   ev.End,
                                                                                   this.End);
                    // Checked against the state's end date and the page end, e.g. after the end
                    // date has moved on since the load.
                    if (!isEventInTimelineLimit)
                    {
                        // "delete" this event
                        timelineRowModel.Events.Remove(ev);
                        shouldInvalidateVisual = true;
                    }
                    else
                    {
                        // crop if need be
                        shouldInvalidateVisual |= PageHelper.CropEventStart(endDate, timelineRowModel.Camera, ev);
                    }
                }
            }

            if (shouldInvalidateVisual)
            {
                InvalidateVisual();
            }
        }

        private void OnFilterCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A filter change alters FilteredEvents, so the first and last starts are recomputed
            // and the page is redrawn.
            UpdateLastFirstEventInPage();
            InvalidateVisual();
        }
    }
}
