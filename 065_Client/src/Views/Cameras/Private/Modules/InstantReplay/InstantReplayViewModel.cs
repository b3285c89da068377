/*
 * Drives instant-replay playback for one camera view by keeping a stream controller and a timeline
 * in step. The timeline's EventStarted and EventEnded handlers record a pending event through
 * SetNewEvent, and UpdateEventStream makes it current and starts a stream at the timeline
 * position, or closes the stream when nothing is pending. While playing, a 50 ms timer copies the
 * stream position back onto the timeline. Dragging the timeline pauses the stream and sends frames
 * to the scrubbing service instead. currentEvent and newEvent are shared with the timer thread and
 * are accessed only under currentEventLock. OnLoaded attaches the handlers and creates the timer,
 * and OnUnloaded removes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.LiveView.Views;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Recording.Scrubbing;
using SC = Telvonex.MediaEngine.Streaming.Data.FilterGraphState;

namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    internal class InstantReplayViewModel : ModuleViewModelBase, IInstantReplayViewModel
    {
        private readonly IScrubbingService scrubbingService;
        private readonly IDispatcherService dispatcherService;
        private EventModel currentEvent;
        /// <summary>
        /// Pending event chosen by the timeline callbacks. It becomes currentEvent only in
        /// UpdateEventStream, which lets a drag put off the switch until the drag ends.
        /// </summary>
        private EventModel newEvent;

        /// <summary>
        /// Guards currentEvent and newEvent: TimelineSyncTick reads them on a timer thread while
        /// the timeline handlers write them.
        /// </summary>
        private readonly ReaderWriterLock currentEventLock = new ReaderWriterLock();
        private bool isLoaded;
        /// <summary>
        /// True when the stream was not playing before a drag or an event switch. It is passed to
        /// the next stream start and, after a drag, decides whether to resume.
        /// </summary>
        private bool resumePauseAfterDrag;
        private System.Timers.Timer syncTimer;
        private bool firstTimeSearchDone;
        /// <summary>
        /// Set when UpdateEventStream switches events, which stops TimelineSyncTick from moving the
        /// timeline. Only the StreamController setter clears it.
        /// </summary>
        private bool isTimelinePaused;

        public InstantReplayViewModel(IScrubbingService scrubbingService, ITimelineViewModel timelineViewModel, ICustomizationClientSettings customizationClientSettings, IDispatcherService dispatcherService)
            : base(customizationClientSettings)
        {
            this.scrubbingService = scrubbingService;
            this.dispatcherService = dispatcherService;
            TimelineViewModel = timelineViewModel;
            LiveCommand = new RelayCommand(RequestChangeToModule<ILiveModuleViewModel>);
            PlayPauseCommand = new RelayCommand(PlayPauseToggle);
            // Zoom starts at 20. Scrub frames send true as the last UpdateFrame argument only once
            // zoom reaches 50.
            TimelineViewModel.ZoomFactor = 20;
        }

        public ICommand LiveCommand { get; }

        public ICommand PlayPauseCommand { get; }

        public bool IsPlaying => StreamController?.GraphState == SC.Playing;

        public ITimelineViewModel TimelineViewModel { get; }

        public override IStreamController StreamController
        {
            get => Get<IStreamController>();
            set
            {
                // Detaching from the old controller first stops a replaced controller from still
                // raising play-state changes here.
                if (StreamController != null)
                {
                    StreamController.StateChanged -= OnPlayPauseChanged;
                }

                // A new controller turns timeline sync back on after UpdateEventStream suspended
                // it.
                isTimelinePaused = false;

                Set(value);
                // Before OnLoaded, subscribing is left to OnLoaded, so the handler is not attached
                // twice.
                if (value != null && isLoaded)
                {
                    value.StateChanged += OnPlayPauseChanged;
                }

                // Called with null args to refresh IsPlaying and command state for the new
                // controller.
                OnPlayPauseChanged(this, null);
            }
        }

        public override CameraViewFrame CameraViewFrame
        {
            get => Get<CameraViewFrame>();
            set
            {
                Set(value);
                var camera = value?.Camera;
                if (camera != null)
                {
                    TimelineViewModel.Cameras = new List<CameraId> { new CameraId(camera) };
                }
            }
        }
        public override bool IsInitialized
        {
            get => Get<bool>();
            set
            {
                Set(value);
                EventModel ev = DoReadAction(() => currentEvent);
                if (ev != null)
                {
                    RequestStartStream(new StartStreamEventArgs(ev, TimelineViewModel.Position, false, false));
                }
            }
        }

        public override ViewFramePlayState PlayState
        {
            get => Get<ViewFramePlayState>();
            set
            {
                Set(value);
                EventModel ev = DoReadAction(() => currentEvent);
                // Only a change to Playing restarts the current event's stream at the timeline
                // position. Other states just store the value.
                if (value == ViewFramePlayState.Playing && ev != null)
                {
                    RequestStartStream(new StartStreamEventArgs(ev, TimelineViewModel.Position, false, false));
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We need a timer less than a second")]
        public override void OnLoaded()
        {
            base.OnLoaded();
            // The timeline opens 5 seconds back: at 12:00:05 it shows 12:00:00.
            TimelineViewModel.Position = DateTime.Now.AddSeconds(-5);
            TimelineViewModel.EventStarted += OnEventStarted;
            TimelineViewModel.EventEnded += OnEventEnded;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;

            if (StreamController != null)
            {
                StreamController.StateChanged += OnPlayPauseChanged;
            }

            // Calling OnLoaded again without OnUnloaded disposes the old timer before a new one is
            // made.
            syncTimer?.Dispose();
            // The auto-reset timer calls TimelineSyncTick every 50 ms. It starts disabled and runs
            // only while the view is enabled.
            syncTimer = new System.Timers.Timer(50)
            {
                Enabled = false,
                AutoReset = true
            };
            syncTimer.Elapsed += TimelineSyncTick;
            if (IsEnabled)
            {
                syncTimer.Stop();
                syncTimer.Start();
            }
            // Set last, so the StreamController setter subscribes and OnIsEnabled restarts the
            // timer only after this setup is done.
            isLoaded = true;
        }
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;
            TimelineViewModel.EventStarted -= OnEventStarted;
            TimelineViewModel.EventEnded -= OnEventEnded;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;

            if (StreamController != null)
            {
                StreamController.StateChanged -= OnPlayPauseChanged;
            }

            if (syncTimer != null)
            {
                syncTimer.Elapsed -= TimelineSyncTick;
                syncTimer?.Dispose();
                syncTimer = null;
            }
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                case HotkeyName.PlayPauseStream:
                    PlayPauseToggle();
                    e.SetHandled();
                    break;
                case HotkeyName.ToggleInstantReplayMode:
                    RequestChangeToModule<ILiveModuleViewModel>();
                    e.SetHandled();
                    break;
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            EventModel ev = DoReadAction(() => currentEvent);
            if (ev != null)
            {
                // Re-enabling reopens the current event's stream at the timeline position with
                // true in the slot that UpdateEventStream fills from updateSnapshot.
                RequestStartStream(new StartStreamEventArgs(ev, TimelineViewModel.Position, false, true));
            }
            // The timer exists only after OnLoaded, hence the isLoaded check.
            if (isLoaded)
            {
                syncTimer?.Stop();
                syncTimer?.Start();
            }
        }
        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            // currentEvent is kept, so OnIsEnabled can reopen the same event later.
            RequestCloseStream();
            syncTimer?.Stop();
        }
        private void OnPlayPauseChanged(object sender, GraphStateChangedEventArgs e)
        {
            // StateChanged may arrive off the UI thread, so command re-evaluation is posted to the
            // UI thread.
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPlaying)));
        }

        private void PlayPauseToggle()
        {
            Log.Info("Controlevent - Play paused pressed");
            EventModel currentEvent = DoReadAction(() => this.currentEvent);
            // Without a current event, the toggle jumps to the next event, or refreshes the live
            // page when there is none.
            if (currentEvent == null)
            {
                Log.Info("No event, jump to next");
                resumePauseAfterDrag = false;
                if (!TimelineViewModel.GoToStartOfNextEvent())
                {
                    Log.Info("No events at all, refresh live page");
                    TimelineViewModel.UpdateLivePage();
                }
            }
            else
            {
                if (StreamController == null)
                {
                    return;
                }
                // Graph states other than Paused and Playing leave the stream unchanged.
                switch (StreamController.GraphState)
                {
                    case SC.Paused:
                        {
                            Log.Info("Stream playing");
                            // Scrubbing puts controller in pause mode, need to reset position and resume playing
                            StreamController.Position = TimelineViewModel.Position - currentEvent.LocalStart;
                            StreamController.Play();
                        }

                        break;
                    case SC.Playing:
                        {
                            Log.Info("Stream paused");
                            StreamController.Pause();
                        }
                        break;
                }
            }
        }

        private void UpdateEventStream(bool updateSnapshot = false)
        {
            EventModel newEvent;
            try
            {
                // -1 waits with no timeout. The finally also releases the lock on the early
                // return.
                currentEventLock.AcquireWriterLock(-1);
                // A pending event that is already current is skipped, so repeated callbacks don't
                // restart the stream.
                if (this.newEvent == currentEvent)
                {
                    return;
                }

                isTimelinePaused = true;
                currentEvent = this.newEvent;
                // Copied to a local so the stream is started or closed after the lock is released.
                newEvent = this.newEvent;
            }
            finally
            {
                currentEventLock.ReleaseWriterLock();
            }
            if (newEvent != null)
            {
                Log.Debug("Starting stream for camera {0} at position {1} for event {2}-{3}", CameraViewFrame.Name, TimelineViewModel.Position,
                    newEvent.LocalStart, newEvent.LocalEnd);
                RequestStartStream(new StartStreamEventArgs(newEvent, TimelineViewModel.Position, resumePauseAfterDrag, updateSnapshot) { IsSmooth = true });
            }
            else
            {
                Log.Debug("Closing stream for camera {0} at position {1}", CameraViewFrame.Name, TimelineViewModel.Position);
                RequestCloseStream();
            }
        }

        /// <summary>
        /// Only records the pending event; callers decide when UpdateEventStream applies it.
        /// </summary>
        private void SetNewEvent(EventModel ev)
        {
            try
            {
                currentEventLock.AcquireWriterLock(-1);
                newEvent = ev;
            }
            finally
            {
                currentEventLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Runs func under the reader lock and returns its result, so readers can overlap while
        /// writers wait.
        /// </summary>
        private T DoReadAction<T>(Func<T> func)
        {
            try
            {
                currentEventLock.AcquireReaderLock(-1);
                return func();
            }
            finally
            {
                currentEventLock.ReleaseReaderLock();
            }
        }

        private void OnEventEnded(object sender, TimeLineEventArgs e)
        {
            if ((e.CameraId.ServerId != CameraViewFrame.ServerId) || (e.CameraId.DatabaseId != CameraViewFrame.Camera.Id))
            {
                return;
            }

            // Reacts only when an ending event is the one playing or the one pending.
            bool hasEvent = DoReadAction(() => e.Events.Contains(ev => ev == currentEvent || ev == newEvent));
            if (!hasEvent)
            {
                return;
            }

            // The first of the timeline's current events for this camera becomes pending. If it is
            // null, UpdateEventStream closes the stream.
            EventModel firstEvent = TimelineViewModel.CurrentEvents[new CameraId(CameraViewFrame.Camera)].FirstOrDefault();
            SetNewEvent(firstEvent);
            // During a drag, the pending event is applied when the drag ends instead.
            if (!TimelineViewModel.IsDragging)
            {
                // Remembers whether playback was stopped, so the next stream keeps that state.
                resumePauseAfterDrag = StreamController?.GraphState != SC.Playing;

                UpdateEventStream(true);
                // If UpdateEventStream left no current event, the timeline jumps to the start of
                // the next event.
                bool hadPreviousEvent = DoReadAction(() => currentEvent != null);
                if (!hadPreviousEvent)
                {
                    TimelineViewModel.GoToStartOfNextEvent();
                }
            }
        }

        private void OnEventStarted(object sender, TimeLineEventArgs e)
        {
            if ((e.CameraId.ServerId != CameraViewFrame.Camera.ServerId) || (e.CameraId.DatabaseId != CameraViewFrame.Camera.Id))
            {
                return;
            }

            // The first started event becomes pending. During a drag it waits for the drag to end.
            SetNewEvent(e.Events.FirstOrDefault());
            if (!TimelineViewModel.IsDragging)
            {
                UpdateEventStream(true);
            }
        }

        /// <summary>
        /// Runs on a timer thread every 50 ms and moves the timeline to the stream's position
        /// within the current event.
        /// </summary>
        private void TimelineSyncTick(object sender, EventArgs e)
        {
            DateTime newPos;
            try
            {
                currentEventLock.AcquireReaderLock(-1);
                // Does nothing without a current event or a playing controller, while dragging, or
                // while sync is suspended after an event switch.
                if (currentEvent == null || isTimelinePaused || TimelineViewModel.IsDragging ||
                    StreamController == null || StreamController.GraphState != SC.Playing)
                {
                    return;
                }
                TimeSpan startPos = StreamController.Position;
                if (startPos < TimeSpan.Zero)
                {
                    return;
                }
                DateTime? end = currentEvent.LocalEnd;
                DateTime start = currentEvent.LocalStart;
                // The stream position is relative to the event start: start 10:00:00 plus 00:00:12
                // gives 10:00:12.
                newPos = start + startPos;
                // Reads as (end is set and end < newPos) or start > newPos. A null end leaves the
                // event open-ended; end 10:00:10 rejects 10:00:12.
                if (end != null && end < newPos || start > newPos)
                {
                    Log.Debug("Position change from streamcontroller ignored {0} constraint {1} - {2}", newPos, start, end);
                    return;
                }
            }
            finally
            {
                currentEventLock.ReleaseReaderLock();
            }
            // Assigned after the reader lock is released, so a handler this triggers that takes
            // the writer lock does not wait on this thread's own reader lock.
            TimelineViewModel.Position = newPos;
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Disabled views ignore timeline changes.
            if (!IsEnabled)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case nameof(TimelineViewModel.IsLoading):
                    {
                        EventModel current = DoReadAction(() => currentEvent);

                        // The one-time search runs only after loading has finished, with no
                        // current event and no current events for any timeline camera.
                        if (TimelineViewModel.IsLoading
                            || firstTimeSearchDone
                            || current != null
                            || TimelineViewModel.CurrentEvents.Values.Flatten().Any())
                        {
                            break;
                        }

                        // firstTimeSearchDone is never reset, so this search runs at most once per
                        // view model.
                        firstTimeSearchDone = true;
                        Log.Debug("First time search for closest recording");
                        // Tries the next event first and falls back to the previous one.
                        if (!TimelineViewModel.GoToStartOfNextEvent())
                        {
                            TimelineViewModel.GoToStartOfPreviousEvent();
                        }
                        break;
                    }
                case nameof(TimelineViewModel.IsDragging):
                    if (TimelineViewModel.IsDragging)
                    {
                        Log.Info("Scrubbing started");
                        // Drag start hands frames to scrubbing for this camera and pauses the
                        // stream, noting whether it was already stopped.
                        scrubbingService.StartScrubbing(new List<CameraId> { new CameraId(CameraViewFrame.Camera) });
                        if (StreamController != null)
                        {
                            resumePauseAfterDrag = StreamController?.GraphState != SC.Playing;
                            StreamController.Pause();
                        }
                    }
                    else
                    {
                        scrubbingService.StopScrubbing();
                        Log.Info("Scrubbing ended");
                        bool hasNewEvent = false;
                        DateTime? currentEventLocalStart = null;
                        // Reads both fields in one reader-lock pass. The lambda returns null only
                        // to fit DoReadAction's signature.
                        DoReadAction<EventModel>(() =>
                        {
                            hasNewEvent = newEvent != currentEvent;
                            currentEventLocalStart = currentEvent?.LocalStart;
                            return null;
                        });
                        // If the event changed during the drag, streams are switched. Otherwise
                        // the same event is seeked to the drop position and resumed unless it was
                        // stopped before the drag.
                        if (hasNewEvent)
                        {
                            dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
                            UpdateEventStream();
                        }
                        else if (StreamController != null && currentEventLocalStart != null)
                        {
                            StreamController.Position = TimelineViewModel.Position - currentEventLocalStart.Value;
                            if (!resumePauseAfterDrag)
                            {
                                StreamController.Play();
                            }
                        }
                    }
                    break;
                case nameof(TimelineViewModel.Position):
                    if (TimelineViewModel.IsDragging)
                    {
                        var cameraId = new CameraId(CameraViewFrame.Camera);
                        IEnumerable<KeyValuePair<CameraId, IList<EventModel>>> currentEvents = TimelineViewModel.CurrentEvents;
                        // A camera not in the map yields a default pair with a null Value, so
                        // seqId is null.
                        KeyValuePair<CameraId, IList<EventModel>> currentEvent = currentEvents.FirstOrDefault(ev => ev.Key == cameraId);
                        int? seqId = currentEvent.Value?.FirstOrDefault()?.SequenceId;
                        // Positions go to the scrubbing service in UTC. The last argument is true
                        // once ZoomFactor is at least 50.
                        scrubbingService.UpdateFrame(TimelineViewModel.Position.ToUniversalTime(),
                            new Dictionary<CameraId, int?> { { cameraId, seqId } }, TimelineViewModel.ZoomFactor >= 50);
                    }
                    break;
            }
        }
    }
}
