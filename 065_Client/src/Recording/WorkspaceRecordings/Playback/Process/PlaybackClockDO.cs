/*
 * Drives synchronized playback of several camera recordings from a WPF DispatcherTimer firing
 * every 250 ms on the dispatcher thread. The constructor builds a schedule of recording start, end
 * and continuation points. SetPosition and each timer tick walk that schedule with a cursor and
 * raise Tick with the entries reached. Position follows the media position that view frames report
 * through ReportMediaPosition, or else advances by one interval. Start, Pause and End change
 * State; while any frame is registered as buffering, StateChanged is held back until
 * BufferingEnded sees the last frame finish. Buffering bookkeeping and state transitions share
 * syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.LiveView.Views.Data;
using Client.Recording.WorkspaceRecordings.Playback.Process.Private;
using Client.Recording.StreamBuffer;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    public class PlaybackClockDO : DependencyObject, IDisposable
    {
        private readonly ILog log = Log.Create();
        private readonly DateTime? startTime;
        private readonly DateTime? endTime;
        private readonly IList<ScheduledRecording> scheduledRecordings;
        /// <summary>
        /// Both the timer period and the fallback step added to Position when no frame reports a
        /// media position.
        /// </summary>
        private readonly TimeSpan interval = TimeSpan.FromMilliseconds(250);
        private readonly DispatcherTimer timer;
        /// <summary>
        /// View frames currently buffering, each at most once; a non-empty list is what IsBuffering
        /// means. Guarded by syncRoot.
        /// </summary>
        private readonly List<PlaybackViewFrameControl> bufferingControls = new List<PlaybackViewFrameControl>();
        /// <summary>
        /// Guards bufferingControls, the state transitions in Start, Pause and End, and the
        /// pendingRecordings handoff in SetPosition. Monitor locks are reentrant, so IsBuffering
        /// can lock again inside those methods.
        /// </summary>
        private readonly object syncRoot = new object();

        private bool isDisposed;
        /// <summary>
        /// Index of the next schedule entry not yet handed out in a Tick. SetPosition rescans from
        /// 0 and leaves it after the last entry at or before Position; End resets it to 0.
        /// </summary>
        private int schedulerCurrentOffset;
        /// <summary>
        /// Recordings found by SetPosition while paused, replayed by Start's first Tick and then
        /// cleared; Start called while buffering discards them.
        /// </summary>
        private List<ScheduledRecording> pendingRecordings;
        private PlaybackClockState state;
        private double speedRatio = 1;

        /// <summary>
        /// These events start with empty handlers so they can be raised without null checks;
        /// StateChanged and Buffering below have none and are raised with ?.Invoke.
        /// </summary>
        public event EventHandler<TickEventArgs> Tick = (a, b) => { };
        public event EventHandler<EventArgs> ResetMedia = (a, b) => { };
        public event EventHandler<ReportMediaPositionEventArgs> ReportMediaPosition = (a, b) => { };
        public event EventHandler<SpeedRatioChangedEventArgs> SpeedRatioChanged = (a, b) => { };
        public event EventHandler<StreamErrorEventArgs> StreamError = (a, b) => { };
        public event EventHandler<StepEventArgs> StepRequested = (a, b) => { };
        public event EventHandler<StepCompletedEventArgs> StepCompleted = (a, b) => { };

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public double RequestedSpeedRatio { get; set; } = 1;

        public PlaybackClockDO(DateTime? startTime, DateTime? endTime, IEnumerable<CameraRecordingsDO> cameraRecordings)
        {
            // Either bound may be null; a given bound must be UTC.
            Parameter.Requires(startTime == null || startTime.Value.IsUtc());
            Parameter.Requires(endTime == null || endTime.Value.IsUtc());

            this.startTime = startTime;
            this.endTime = endTime;
            // Without a start time the clock begins at DateTime.MinValue marked as UTC.
            Position = startTime ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            NumberOfStreamViews = cameraRecordings.Count();
            // The scanning loops stop at the first entry whose Time is past Position, so they rely
            // on this list being ordered by Time.
            scheduledRecordings = RecordingScheduleFactory.Schedule(cameraRecordings);
            schedulerCurrentOffset = 0;

            timer = new DispatcherTimer();
            timer.Interval = interval;
            timer.Tick += Timer_Tick;

            // The clock is created paused with the timer stopped; the private setter raises no
            // StateChanged.
            State = PlaybackClockState.Paused;
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<EventArgs> Buffering;

        public DateTime? StartTime
        {
            get { return startTime; }
        }

        public DateTime? EndTime
        {
            get { return endTime; }
        }

        public TimeSpan Interval
        {
            get { return interval; }
        }

        public DateTime Position { get; private set; }

        public double SpeedRatio
        {
            get
            {
                return speedRatio;
            }
            set
            {
                // Assigning the current value raises nothing. The ratio goes only to listeners;
                // the fallback step in UpdatePositionTick does not use it.
                if (speedRatio != value)
                {
                    speedRatio = value;
                    SpeedRatioChanged(this, new SpeedRatioChangedEventArgs(speedRatio));
                }
            }
        }

        public PlaybackClockState State
        {
            get { return state; }
            // Only logs; callers raise StateChanged themselves when listeners must hear of the
            // change.
            private set
            {
                log.Debug($"Setting state: {value}, old state: {state}");
                state = value;
            }
        }

        /// <summary>
        /// Determines if the clock is playing.
        /// </summary>
        public bool IsPlaying
        {
            get { return State == PlaybackClockState.Started; }
        }

        /// <summary>
        /// Determines if the clock is paused.
        /// </summary>
        public bool IsPaused
        {
            get { return State == PlaybackClockState.Paused; }
        }

        public bool IsBuffering
        {
            get
            {
                lock (syncRoot)
                {
                    return bufferingControls.Count > 0;
                }
            }
        }

        public int NumberOfStreamViews { get; }

        /// <summary>
        /// Should not be called by ui thread.
        /// </summary>
        /// <param name="instance"></param>
        public void BufferingStarted(PlaybackViewFrameControl instance)
        {
            lock (syncRoot)
            {
                log.Trace($"Buffering started. Current number of buffering controls: {bufferingControls.Count}");

                if (!bufferingControls.Contains(instance))
                {
                    bufferingControls.Add(instance);
                    if (bufferingControls.Count == 1)
                    {
                        OnBuffering(EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsInstanceBuffering(PlaybackViewFrameControl instance)
        {
            lock (syncRoot)
            {
                return bufferingControls.Contains(instance);
            }
        }

        /// <summary>
        /// Should not be called by ui thread.
        /// </summary>
        /// <param name="instance"></param>
        public void BufferingEnded(PlaybackViewFrameControl instance)
        {
            lock (syncRoot)
            {
                if (bufferingControls.Contains(instance))
                {
                    bufferingControls.Remove(instance);
                    if (bufferingControls.Count == 0)
                    {
                        if (State == PlaybackClockState.Started)
                        {
                            // A bit ugly, but restarts the timer so the correct offset is applied until next pause
                            timer.Start();
                        }

                        log.Trace($"Send StateChangedEvent with state: {State}");
                        OnStateChanged(new StateChangedEventArgs(State));
                        Tick(this, new TickEventArgs(Position, true, null));
                    }
                }
                log.Trace($"buffering.Count: {bufferingControls.Count}, state: {State}");
            }
        }

        /// <summary>
        /// Returns true if not buffering.
        /// </summary>
        public bool Start()
        {
            lock (syncRoot)
            {
                if (!IsBuffering)
                {
                    log.Trace($"Not buffering");

                    if (State != PlaybackClockState.Started)
                    {
                        // With a null endTime the lifted comparison is false, so there is no
                        // rewind.
                        if (Position >= endTime)
                        {
                            // SetPosition raises its own Tick, and because State is still Paused
                            // here it also fills pendingRecordings for the replay below.
                            SetPosition(startTime ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));
                        }

                        State = PlaybackClockState.Started;
                        log.Trace($"Clock state started");

                        timer.Start();
                        OnStateChanged(new StateChangedEventArgs(State));

                        // A non-null list means SetPosition ran while paused. Replaying it as a
                        // non-continuous Tick lets frames open those clips at Position. Otherwise
                        // UpdatePositionTick, with the state now Started, advances at once instead
                        // of after the first 250 ms.
                        if (pendingRecordings != null)
                        {
                            Tick(this, new TickEventArgs(Position, false, pendingRecordings));
                            pendingRecordings = null;
                        }
                        else
                        {
                            UpdatePositionTick();
                        }
                    }

                    return true;
                }
                else
                {
                    log.Trace($"Is buffering");
                    State = PlaybackClockState.Started;
                    pendingRecordings = null;
                    log.Trace($"Clock state started");

                    return false;
                }
            }
        }

        /// <summary>
        /// Pauses the clock.
        /// </summary>
        public void Pause()
        {
            lock (syncRoot)
            {
                log.Trace($"Pause. IsBuffering: {IsBuffering}, state before: {State}");
                if (!IsBuffering)
                {
                    if (State != PlaybackClockState.Paused)
                    {
                        State = PlaybackClockState.Paused;
                        OnStateChanged(new StateChangedEventArgs(State));
                    }
                }
                else
                {
                    State = PlaybackClockState.Paused;
                }
            }

            log.Trace($"Pause state after: {State}");
        }

        /// <summary>
        /// Clamps to the given bounds; with start 10:00 and end 11:00, 09:30 becomes 10:00. It then
        /// rescans the schedule from the start and keeps the entries reached whose recording covers
        /// Position. Example: a clip from 09:50 to 10:20 is kept at 10:00.
        /// </summary>
        public void SetPosition(DateTime newPosition)
        {
            Parameter.Requires(newPosition.IsUtc());

            Position = newPosition;
            if (startTime != null && Position < startTime)
            {
                Position = (DateTime)startTime;
            }
            else if (endTime != null && Position > endTime)
            {
                Position = (DateTime)endTime;
            }

            var recordings = new List<ScheduledRecording>();
            schedulerCurrentOffset = 0;
            while (schedulerCurrentOffset < scheduledRecordings.Count &&
                   scheduledRecordings[schedulerCurrentOffset].Time <= Position)
            {
                RecordingViewModel recording = scheduledRecordings[schedulerCurrentOffset].Recording;
                if (recording.StartTime <= Position && recording.EndTime >= Position)
                {
                    recordings.Add(scheduledRecordings[schedulerCurrentOffset]);
                }

                schedulerCurrentOffset++;
            }

            lock (syncRoot)
            {
                // The Tick is always non-continuous, marking a jump; the list is also kept for
                // Start only while paused.
                if (State == PlaybackClockState.Paused)
                {
                    pendingRecordings = recordings;
                }

                Tick(this, new TickEventArgs(Position, false, recordings));
            }
        }

        /// <summary>
        /// A null bound makes its lifted comparison false, so that side is open. Both bounds are
        /// inclusive.
        /// </summary>
        public bool IsWithinTimeRange(DateTime dateTime)
        {
            if (dateTime < StartTime || dateTime > EndTime)
            {
                return false;
            }

            return true;
        }

        public void SetStreamError(RecordingViewModel recording, StreamErrorCode streamErrorCode)
        {
            StreamError(this, new StreamErrorEventArgs(streamErrorCode, recording));
        }

        /// <summary>
        /// Handlers report synchronously into the args. With a selected frame, only that frame's
        /// reports are kept; with null, every frame counts.
        /// </summary>
        public Dictionary<RecordingViewModel, TimeSpan> GetCurrentPlaybackPositions(PlaybackViewFrame selectedViewFrame = null)
        {
            var reportMediaPositionEventArgs = new ReportMediaPositionEventArgs(selectedViewFrame);
            ReportMediaPosition(this, reportMediaPositionEventArgs);
            return reportMediaPositionEventArgs.ReportedMediaPositions.ReportedPositions;
        }

        /// <summary>
        /// Only raises StepRequested and leaves Position unchanged. Listeners answer through
        /// StepHasCompleted, which only raises StepCompleted.
        /// </summary>
        public void Step(PlaybackViewFrame selectedViewFrame, uint frames)
        {
            StepRequested(this, new StepEventArgs(selectedViewFrame, frames));
        }

        public void StepHasCompleted(PlaybackViewFrame selectedViewFrame, DateTime position)
        {
            StepCompleted(this, new StepCompletedEventArgs(selectedViewFrame, position));
        }
        #region Disposing

        /// <summary>
        /// Disposes the <see cref="PlaybackClockDO"/> and releases allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the <see cref="PlaybackClockDO"/> and releases allocated resources.
        /// </summary>
        /// <param name="disposing">
        /// <para><see langword="true"/> if both managed an unmanaged resources are to be disposed.</para>
        /// <para><see langword="false"/> if only unmanaged resources are to be disposed.</para>
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timer.Stop();
                    timer.Tick -= Timer_Tick;
                }

                isDisposed = true;
            }
        }

        #endregion

        #region Event methods

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data</param>
        protected virtual void OnStateChanged(StateChangedEventArgs e)
        {
            log.Debug($"New state: {e.State}");
            StateChanged?.Invoke(this, e);
        }

        protected virtual void OnBuffering(EventArgs e)
        {
            log.Debug("Raising Buffering event");
            Buffering?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// Rejects end entries and entries whose clip already ended at or before position. Example:
        /// a start entry at 10:00 for a clip ending 10:05, reached at 10:00:00.25, is accepted.
        /// </summary>
        private static bool ShouldStartRecording(ScheduledRecording scheduledRecording, DateTime position)
        {
            if (scheduledRecording.Recording.EndTime <= position)
            {
                return false;
            }

            return scheduledRecording.IsStartTime || scheduledRecording.IsContinuation;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdatePositionTick();
        }

        /// <summary>
        /// Paused or buffering: a continuous Tick at the unchanged Position. Playing: a reported
        /// media position is taken only if it is later, so the clock never steps back (clock
        /// 10:00:01, report 10:00:00.8, clock stays).
        /// </summary>
        private void UpdatePositionTick()
        {
            if (IsPaused || IsBuffering)
            {
                Tick(this, new TickEventArgs(Position, true, null));
                return;
            }

            if (IsPlaying)
            {
                DateTime? mediaPlaybackPosition = GetMediaPlaybackPosition();
                if (mediaPlaybackPosition != null)
                {
                    if (mediaPlaybackPosition.Value > Position)
                    {
                        Position = mediaPlaybackPosition.Value;
                    }
                }
                else if (schedulerCurrentOffset > 0 && schedulerCurrentOffset < scheduledRecordings.Count)
                {
                    // Example: previous entry is a clip end at 10:05 and the next entry is at
                    // 10:20; at 10:05:00.25 with no report, Position jumps to 10:20, skipping the
                    // gap.
                    bool backwardsInOneClip = !scheduledRecordings[schedulerCurrentOffset - 1].IsStartTime &&
                        Position > scheduledRecordings[schedulerCurrentOffset - 1].Time;
                    if (backwardsInOneClip)
                    {
                        // Fast forward to next clip after the end of the this clip
                        Position = scheduledRecordings[schedulerCurrentOffset].Time;
                    }
                    else
                    {
                        // Stays at DateTime.MaxValue there instead of adding the interval.
                        Position = (Position == DateTime.MaxValue) ? DateTime.MaxValue : Position + interval;
                    }
                }
                else
                {
                    Position = (Position == DateTime.MaxValue) ? DateTime.MaxValue : Position + interval;
                }

                // Reaching the end snaps Position to endTime, reports it with no recordings and
                // pauses through End.
                if (endTime != null && Position >= endTime)
                {
                    Position = (DateTime)endTime;
                    Tick(this, new TickEventArgs(Position, true, null));
                    End();
                }
                else
                {
                    // Hands out every newly reached entry and moves the cursor past it; the list
                    // may be empty.
                    var recordings = new List<ScheduledRecording>();
                    while (schedulerCurrentOffset < scheduledRecordings.Count &&
                        scheduledRecordings[schedulerCurrentOffset].Time <= Position)
                    {
                        if (ShouldStartRecording(scheduledRecordings[schedulerCurrentOffset], Position))
                        {
                            recordings.Add(scheduledRecordings[schedulerCurrentOffset]);
                        }

                        schedulerCurrentOffset++;
                    }

                    Tick(this, new TickEventArgs(Position, true, recordings));
                }
            }
        }       

        /// <summary>
        /// Resets the cursor and pauses; the timer is stopped only on the non-buffering path that
        /// changes state. The next Start finds Position at endTime and rewinds.
        /// </summary>
        private void End()
        {
            lock (syncRoot)
            {
                schedulerCurrentOffset = 0;

                log.Trace($"End. IsBuffering: {IsBuffering}, state before: {State}");
                if (!IsBuffering)
                {
                    if (State != PlaybackClockState.Paused)
                    {
                        State = PlaybackClockState.Paused;
                        timer.Stop();
                        OnStateChanged(new StateChangedEventArgs(State));
                    }
                }
                else
                {
                    State = PlaybackClockState.Paused;
                }

                log.Trace($"End. IsBuffering: {IsBuffering}, state after: {State}");
            }
        }

        /// <summary>
        /// Asks every frame, with no selected frame; a null result makes UpdatePositionTick fall
        /// back to the schedule and the interval.
        /// </summary>
        private DateTime? GetMediaPlaybackPosition()
        {
            var reportMediaPositionEventArgs = new ReportMediaPositionEventArgs();
            ReportMediaPosition(this, reportMediaPositionEventArgs);
            return reportMediaPositionEventArgs.ReportedMediaPositions.GetMediaPlaybackPosition();
        }
    }
}
