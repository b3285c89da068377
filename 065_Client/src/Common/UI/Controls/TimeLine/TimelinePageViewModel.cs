using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine.Private;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using Client.Views.Settings;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// View model for one page of the playback timeline, covering the span from Start to End. The
    /// page either queries recorded events and video for that span or filters the static data held
    /// in State. It also tracks load state and the rendered counts shown in the debug overlay.
    /// </summary>
    public class TimelinePageViewModel : ViewModelBase
    {
        /// <summary>
        /// The maximum number of concurrent timeline page loads.
        /// </summary>
        private static readonly TaskThrottler Throttler = new TaskThrottler(2);
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IRecordedMediaFacade recordedMediaFacade;
        private readonly IRecordedEventFacade recordedEventFacade;
        private readonly ITimelinePageEventService timelinePageEventService;
        private readonly IServerInformationService serverInformationService;
        private readonly IEventTypeCacheService eventTypeCacheService;
        private readonly IRenderingClientSettings renderingClientSettings;

        /// <summary>
        ///     Cancellation token source for loading the timelinepage asynchronously
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Rows starts empty, so the counts and HasEventSelections work before the first load.
        /// </summary>
        public TimelinePageViewModel(
            IRecordingUserSettings recordingUserSettings,
            IDispatcherService dispatcherService,
            IRecordedMediaFacade recordedMediaFacade,
            IRecordedEventFacade recordedEventFacade,
            ITimelinePageEventService timelinePageEventService,
            IServerInformationService serverInformationService,
            IEventTypeCacheService eventTypeCacheService,
            IRenderingClientSettings renderingClientSettings)
        {
            this.recordingUserSettings = recordingUserSettings;
            this.dispatcherService = dispatcherService;
            this.recordedMediaFacade = recordedMediaFacade;
            this.recordedEventFacade = recordedEventFacade;
            this.timelinePageEventService = timelinePageEventService;
            this.serverInformationService = serverInformationService;
            this.eventTypeCacheService = eventTypeCacheService;
            this.renderingClientSettings = renderingClientSettings;
            this.Rows = new List<TimeLineRowModel>();
        }

        public IConcurrentObservableCollection<string> TimelineFilter => this.recordingUserSettings.TimelineFilter;

        public DateTime? EndOfEvents
        {
            get;
            set;
        }

        public DateTime Start
        {
            get;
            set;
        }

        public DateTime End
        {
            get;
            set;
        }

        public TimelineState State
        {
            get;
            set;
        }

        public DateTime? FirstRecordingStart
        {
            get;
            set;
        }

        public DateTime? LastRecordingStart
        {
            get;
            set;
        }

        public DateTime? FirstDurationEventStart
        {
            get;
            set;
        }

        public DateTime? LastDurationEventStart
        {
            get;
            set;
        }

        public bool IsLoading
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                // The totals are computed from Rows, which raises no change notification. These
                // setters are what refresh the statistics strings.
                this.OnPropertyChanged(nameof(this.DurationEventStatistics));
            }
        }

        public bool IsLoaded
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                this.OnPropertyChanged(nameof(this.RecordingStatistics));
            }
        }

        public bool HasError
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        ///     Returns whether the Start property of this page is in the future.
        /// </summary>
        public bool IsInFuture => this.State.EndDate < this.Start;

        /// <summary>
        ///     Indicates whether the this is the last page that was fetched. The timeline
        ///     gets extended with a page whenever you scroll down past the last page.
        /// </summary>
        public bool IsLastFetchedPage => this.State.IsAutomaticUpdateEnabled && this.State.EndDate >= this.Start && this.State.EndDate < this.End;

        public IReadOnlyList<TimeLineRowModel> Rows
        {
            get;
            set;
        }

        public bool ShowRenderDebugOverlay => this.renderingClientSettings.RenderInformationOverlayVisibility == RenderInformationOverlayVisibility.DebugVisible;

        public int TotalIconCount => this.GetRelevantIcons().Count;

        public int TotalDurationEventCount => this.Rows.Sum(row => row.FilteredEvents.Count);

        public int TotalRecordingCount => this.Rows.Sum(row => row.Recordings.Count);

        public int RenderedIconCount
        {
            get => this.Get<int>();
            set
            {
                this.Set(value);
                this.OnPropertyChanged(nameof(this.IconStatistics));
            }
        }

        public int RenderedDurationEventCount
        {
            get => this.Get<int>();
            set
            {
                this.Set(value);
                this.OnPropertyChanged(nameof(this.DurationEventStatistics));
            }
        }

        public int RenderedRecordingCount
        {
            get => this.Get<int>();
            set
            {
                this.Set(value);
                this.OnPropertyChanged(nameof(this.RecordingStatistics));
            }
        }

        /// <summary>
        ///     Gets a string representing the count of both the icons in total and the icons that
        ///     have been rendered in the current timeline view.
        /// </summary>
        public string IconStatistics => $"{this.TotalIconCount} total, {this.RenderedIconCount} rendered";

        /// <summary>
        ///     Gets a string representing the count of both the duration events in total and the
        ///     duration events that have been rendered in the current timeline view.
        /// </summary>
        public string DurationEventStatistics => $"{this.TotalDurationEventCount} total, {this.RenderedDurationEventCount} rendered";

        /// <summary>
        ///     Gets a string representing the count of both the recordings in total and the
        ///     recordings that have been rendered in the current timeline view.
        /// </summary>
        public string RecordingStatistics => $"{this.TotalRecordingCount} total, {this.RenderedRecordingCount} rendered";

        /// <summary>
        ///     Cancels all background work and resources for this page.
        /// </summary>
        public void Cancel()
        {
            // Nulling cts makes a later LoadPage skip cancelling and disposing an already disposed
            // source.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
        }

        /// <summary>
        ///     Asynchronously updates the page if it has the prerequisites that makes it eligible for updating. Needs to be done on the main thread.
        /// </summary>
        /// <param name="doCleanup">
        ///     Indication if clean up should be done, normally only done for the
        ///     visible timeline page.
        /// </param>
        public void UpdateIfNeeded(bool doCleanup = false)
        {
            if (!this.State.Cameras.Any())
            {
                Log.Debug("Tried to update timeline but state has no cameras attached to it.");
                return;
            }

            // A page is skipped when it is in the future or already loading. A loaded page with a
            // null EndOfEvents was not the last page when it loaded, so its data is complete. The
            // last fetched page only reloads once State.EndDate has moved past EndOfEvents.
            if (this.IsInFuture || this.IsLoading || (this.EndOfEvents is null && this.IsLoaded) || (this.IsLastFetchedPage && this.EndOfEvents is { } && this.State.EndDate <= (DateTime)this.EndOfEvents))
            {
                if (doCleanup)
                {
                    this.CleanUp();
                }

                return;
            }

            this.LoadPage();
        }

        /// <summary>
        ///     Updates the page.
        /// </summary>
        public void Update()
        {
            // Unlike UpdateIfNeeded, this reloads even when the page is loaded and its data is
            // complete.
            if (!this.State.Cameras.Any() || this.IsInFuture || this.IsLoading)
            {
                Log.Debug($"Tried to update timeline but one of the following was true: Has no cameras attached to state: {!this.State.Cameras.Any()}, IsInFuture: {this.IsInFuture}, IsLoading: {this.IsLoading}");
                return;
            }

            this.LoadPage();
        }

        /// <summary>
        ///     Returns all event selections relevant for the current page, for the specified camera.
        /// </summary>
        /// <param name="camera"></param>
        /// <returns></returns>
        public IReadOnlyList<SelectionModel> GetRelevantSelections(CameraModel camera)
        {
            // Selections is locked while it is read. The result is materialised with ToList inside
            // the lock, so no enumeration happens after it is released.
            lock (this.State.Selections)
            {
                // A camera with no entry gives an empty list. Selections with higher EventType
                // values come first.
                return !this.State.Selections.TryGetValue(camera, out var selections)
                    ? new List<SelectionModel>()
                    : selections.Where(s => TimelineHelper.IsInsideRange(s.Start, s.End, this.Start, this.End)).OrderByDescending(s => s.EventType).ToList();
            }
        }

        /// <summary>
        ///     Returns the timeline icons of the current page that belong to the specified camera.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<TimelineIcon> GetRelevantIcons(CameraModel camera)
        {
            CameraId id = camera is null ? null : new CameraId(camera);
            return GetRelevantIcons().Where(icon => icon.CameraId == id).ToList();
        }

        /// <summary>
        ///     Returns all TimelineIcons that fit inside the start and end of this page.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<TimelineIcon> GetRelevantIcons()
        {
            // Icons exactly at Start or End are included. Icons with higher FilterType values come
            // first.
            return this.State.Icons.Union(this.State.StaticIcons).Distinct().Where(icon => icon.Position >= this.Start && icon.Position <= this.End).OrderByDescending(icon => icon.FilterType).ToList();
        }

        /// <summary>
        ///     Returns whether there are any event selections that are relevant to any of
        ///     this page's rows.
        /// </summary>
        /// <returns> Whether there are any event selections. </returns>
        public bool HasEventSelections()
        {
            lock (this.State.Selections)
            {
                return this.Rows.Any(r => this.State.Selections.ContainsKey(r.Camera) && this.State.Selections[r.Camera].Any());
            }
        }

        public void InvalidateVisual()
        {
            // Skipped while loading; the finally block in LoadPageAsync invalidates once the load
            // ends.
            if (this.IsLoading)
            {
                return;
            }

            // Queued at Render priority. When View has no UIElement, nothing is invalidated and no
            // page-updated event is sent.
            this.dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    //for some reason, ContentPresenter can load successfully before the control's template has been applied, causing its internal visual parent to be null when this method is called (by OnLoad). I haven't had any luck eliminating this behavior, or determining the correct method of catching it (there seems to be no definitive event for this that I could find).
                    if (this.View?.Element is not UIElement vis)
                        return;

                    this.State?.FrameTimer.NotifyInvalidated();
                    vis.InvalidateVisual();
                    this.timelinePageEventService.SendPageUpdatedEvent(this);
                },
                DispatcherPriority.Render);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribed on load and removed in OnUnloaded; the two must stay paired.
            this.renderingClientSettings.PropertyChanged += this.RenderingClientSettingsOnPropertyChanged;

            // A page loaded earlier recomputes its first and last visible items when it is shown
            // again.
            if (this.IsLoaded)
            {
                this.UpdateFirstLastVisibleItemsInPage();
            }

            this.UpdateIfNeeded();
        }

        public override void OnUnloaded()
        {
            this.renderingClientSettings.PropertyChanged -= this.RenderingClientSettingsOnPropertyChanged;
            
            base.OnUnloaded();
        }

        public void UpdateFirstLastVisibleItemsInPage()
        {
            this.UpdateFirstLastVisibleDurationEventInPage();
            this.UpdateFirstLastVisibleRecordingInPage();

            if (this.IsLoaded)
            {
                // During LoadPageAsync, IsLoaded can still be false here; the final redraw then
                // comes from its finally block.
                this.InvalidateVisual();
            }
        }

        private void LoadPage()
        {
            // A newer load cancels the one in flight. The token is captured in a local so the
            // running task keeps its own token after cts is replaced.
            this.cts?.Cancel();
            this.cts?.Dispose();

            this.cts = new CancellationTokenSource();
            var ct = this.cts.Token;
            // For the last fetched page, the query stops at State.EndDate rather than End (see
            // LoadPageAsync). For every other page this resets EndOfEvents to null.
            this.EndOfEvents = this.IsLastFetchedPage ? this.State.EndDate : null;
            // IsLoading is set synchronously, before the throttled task starts. Any UpdateIfNeeded
            // or Update call made while the load waits in the throttler is therefore skipped.
            this.IsLoading = true;

            // Throttler is static, so at most two page loads run at once across all pages.
            Throttler.Run(() => this.LoadPageAsync(ct), ct).CrashOnFaulted();
        }

        private async Task LoadPageAsync(CancellationToken ct)
        {
            // The page may have moved into the future, or the cameras may have been removed, while
            // waiting in the throttler. This return bypasses the finally block, so IsLoading must
            // be reset here and no invalidation happens.
            if (this.IsInFuture || this.State.Cameras?.Any() != true)
            {
                this.IsLoading = false;
                return;
            }

            try
            {
                ct.ThrowIfCancellationRequested();

                var now = DateTime.UtcNow;
                Log.Debug("Controlevent - Loading timeline page {0} - {1} at {2}", this.Start, this.End, now);

                this.IsLoading = true;
                this.HasError = false;

                IReadOnlyList<TimeLineRowModel> rows;

                if (this.State.IsAutomaticUpdateEnabled)
                {
                    var end = this.EndOfEvents ?? this.End;

                    // Cameras without an Id, or on a server that is not connected, are left out of
                    // the query. CreateTimelineRowModels still gives them a row, with empty lists.
                    var cameras = this.State.Cameras
                        .Where(c => c.Camera.Id.HasValue && this.serverInformationService.IsConnected(c.Camera.ServerId))
                        .Select(c => new IdDto((Guid)c.Camera.ServerId, c.Camera.Id.Value))
                        .ToList();

                    // Distinct, so the event type cache is refreshed once per server rather than
                    // once per camera.
                    var cameraServerIds = cameras.Select(c => new ServerId(c.ServerId)).Distinct().ToList();

                    var tasks = new List<Task>
                    {
                        this.recordedEventFacade.GetRecordedEventsAsync(cameras, this.Start, end, now, ct),
                        this.recordedMediaFacade.GetRecordedMediaAsync(cameras, this.Start, end, now, false, ct),
                        this.eventTypeCacheService.RefreshAsync(cameraServerIds, ct)
                    };

                    // All three requests run concurrently, and a failure in any of them surfaces
                    // here. The awaits below only read results that are already complete.
                    await Task.WhenAll(tasks);

                    // Results that finish after cancellation are discarded.
                    ct.ThrowIfCancellationRequested();

                    var recordedEventDtos = await (Task<IReadOnlyList<RecordedEventDto>>)tasks[0];
                    var recordedVideoDtos = await (Task<IReadOnlyList<RecordedMediaDto>>)tasks[1];
                    await tasks[2];

                    // Only duration events are shown on a page; other recorded event types are
                    // dropped here.
                    var recordedDurationEventDtos = recordedEventDtos.OfType<RecordedDurationEventDto>().ToList().AsReadOnly();

                    rows = this.CreateTimelineRowModels(recordedDurationEventDtos, recordedVideoDtos);
                }
                else
                {
                    // Not fetching data, just load recordings and icons we have in this page's state
                    var recordings = this.State.StaticRecordings.Where(r => TimelineHelper.IsInsideRange(this.Start, this.End, r.StartInPage, r.EndInPage)).ToList();
                    var events = this.State.StaticEvents.Where(e => TimelineHelper.IsInsideRange(this.Start, this.End, e.StartInPage, e.EndInPage)).ToList();

                    rows = this.State.Cameras
                        .Select(c => new TimeLineRowModel(this.recordingUserSettings, c.Camera, events.Where(e => e.Camera == c.Camera).ToList(), recordings.Where(e => e.Camera == c.Camera).ToList()))
                        .OrderBy(row => this.State.Cameras.IndexOf(c => c.Camera == row.Camera))
                        .ToList();
                }

                // EndOfEvents is refreshed before Rows is replaced.
                // UpdateFirstLastVisibleItemsInPage reads Rows, so it must follow the assignment.
                // IsLoaded is set last.
                this.RefreshEndOfEvents(rows);
                this.Rows = rows;
                this.UpdateFirstLastVisibleItemsInPage();
                this.IsLoaded = true;
            }
            catch (OperationCanceledException)
            {
                // Cancellation sets no error state; the finally block still clears IsLoading and
                // invalidates.
                return;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                this.HasError = true;
                // Clearing IsLoaded lets UpdateIfNeeded retry the page.
                this.IsLoaded = false;
                Log.Warn(ex);
            }
            finally
            {
                this.IsLoading = false;
                // Runs after IsLoading is cleared, because InvalidateVisual does nothing while
                // loading.
                this.InvalidateVisual();
            }
        }

        private void RefreshEndOfEvents(IEnumerable<TimeLineRowModel> rows)
        {
            if (this.IsLastFetchedPage)
            {
                // This is the event with the latest End, or null when the rows have no events.
                var oldestEvent = rows.Select(r => r.Events).Flatten().OrderByDescending(ev => ev.End).FirstOrDefault();

                // Keep the already stored value unless the data shows an event ending later
                if (this.EndOfEvents is { } && !(oldestEvent?.End > this.EndOfEvents))
                {
                    return;
                }

                // Example: EndOfEvents is 10:00 from State.EndDate and the latest event ends at
                // 10:05, so it becomes 10:05. If every event ends before 10:00, the 10:00 stays.
                this.EndOfEvents = oldestEvent?.End;
            }
            else
            {
                // Null marks the page as complete for UpdateIfNeeded.
                this.EndOfEvents = null;
            }
        }

        /// <summary>
        ///     Converts a data structure with duration events, recordings, and the current state data to timeline rows.
        /// </summary>
        /// <param name="recordedDurationEventDtos"> Duration events to convert. </param>
        /// <param name="recordedVideoDtos"> Recordings to convert. </param>
        /// <returns> The converted timeline rows. </returns>
        private IReadOnlyList<TimeLineRowModel> CreateTimelineRowModels(IReadOnlyList<RecordedDurationEventDto> recordedDurationEventDtos, IReadOnlyList<RecordedMediaDto> recordedVideoDtos)
        {
            var groupedEvents = recordedDurationEventDtos.GroupBy(dto => dto.CameraId).ToList();
            var groupedRecordedVideos = recordedVideoDtos.GroupBy(dto => dto.CameraId).ToList();
            var timelineRows = new List<TimeLineRowModel>();

            foreach (var camera in this.State.Cameras)
            {
                // Groups are matched on both Id and ServerId. A camera with no data still gets a
                // row, with empty lists.
                var events = groupedEvents.FirstOrDefault(g => g.Key.Id == camera.Camera.Id && g.Key.ServerId == camera.Camera.ServerId)?.ToList() ?? new List<RecordedDurationEventDto>();
                var recordings = groupedRecordedVideos.FirstOrDefault(g => g.Key.Id == camera.Camera.Id && g.Key.ServerId == camera.Camera.ServerId)?.ToList() ?? new List<RecordedMediaDto>();

                timelineRows.Add(new TimeLineRowModel(this.recordingUserSettings, camera.Camera, TimelineConverter.ToEventModels(this.eventTypeCacheService.EventTypes, camera.Camera, events, this.Start, this.End), TimelineConverter.ToRecordingModels(camera.Camera, recordings, this.Start, this.End)));
            }

            // Rows follow the order of State.Cameras.
            return timelineRows.OrderBy(row => this.State.Cameras.IndexOf(c => c.Camera == row.Camera)).ToList();
        }

        private void UpdateFirstLastVisibleRecordingInPage()
        {
            if (this.Rows.Any(r => r.SortedVisibleRecordingStarts.Any()))
            {
                // Rows without visible recordings yield default(DateTime) and are filtered out.
                // The earliest first start and the latest last start across all rows are kept.
                this.FirstRecordingStart = this.Rows.Select(r => r.SortedVisibleRecordingStarts.FirstOrDefault()).Where(t => t != default).OrderBy(t => t).FirstOrDefault();
                this.LastRecordingStart = this.Rows.Select(r => r.SortedVisibleRecordingStarts.LastOrDefault()).Where(t => t != default).OrderBy(t => t).LastOrDefault();
            }
            else
            {
                this.FirstRecordingStart = null;
                this.LastRecordingStart = null;
            }
        }

        private void UpdateFirstLastVisibleDurationEventInPage()
        {
            if (this.Rows.Any(r => r.SortedEventStarts.Any()))
            {
                this.FirstDurationEventStart = this.Rows.Select(r => r.SortedEventStarts.FirstOrDefault()).Where(t => t != default).OrderBy(t => t).FirstOrDefault();
                this.LastDurationEventStart = this.Rows.Select(r => r.SortedEventStarts.LastOrDefault()).Where(t => t != default).OrderBy(t => t).LastOrDefault();
            }
            else
            {
                this.FirstDurationEventStart = null;
                this.LastDurationEventStart = null;
            }
        }

        private void CleanUp()
        {
            // Trimming applies only to pages that are updated automatically and are not currently
            // loading.
            if (this.IsInFuture || this.IsLoading || this.State.Cameras?.Any() != true || !this.State.IsAutomaticUpdateEnabled)
            {
                return;
            }

            var isUpdated = false;
            var pageEnd = this.State.EndDate;

            foreach (var row in this.Rows)
            {
                // Iterates a snapshot so events can be removed from row.Events inside the loop.
                foreach (var eventModel in row.Events.ToList())
                {
                    if (!PageHelper.IsEventInTimelineLimit(pageEnd, row.Camera, eventModel.End, this.End))
                    {
                        row.Events.Remove(eventModel);
                        isUpdated = true;
                    }
                    else
                    {
                        // CropEventStart comes first so it is called for every event, even after
                        // isUpdated is already true.
                        isUpdated = PageHelper.CropEventStart(pageEnd, row.Camera, eventModel) || isUpdated;
                    }
                }
            }

            // Redraws only when an event was removed or cropped.
            if (isUpdated)
            {
                this.InvalidateVisual();
            }
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(this.renderingClientSettings.RenderInformationOverlayVisibility))
            {
                this.OnPropertyChanged(nameof(this.ShowRenderDebugOverlay));
            }
        }
    }
}
