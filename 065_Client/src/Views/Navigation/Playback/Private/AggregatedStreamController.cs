using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI.Controls.TimeLine;
using EventArgs = System.EventArgs;

namespace Client.Views.Navigation.Playback.Private
{
    /// <summary>
    /// Class used for aggregating multiple <see cref="IStreamController"/> in one interface.
    /// </summary>
    internal class AggregatedStreamController : Notifier, IAggregatedStreamController
    {
        #region Fields
        /// <summary>
        /// Dictionary used to control streamControllers.
        /// </summary>
        private readonly IDictionary<Guid, StreamControllerData> streamControllerDataDictionary = new Dictionary<Guid, StreamControllerData>();
        /// <summary>
        /// Lock object used to sync Add/Remove operations.
        /// </summary>
        private readonly ReaderWriterLock syncLock = new ReaderWriterLock();
        /// <summary>
        /// The stream synchronization service.
        /// </summary>
        private readonly IStreamSynchronizationService synchronizationService;
        /// <summary>
        /// The playback audit log
        /// </summary>
        private readonly IPlaybackAuditLog playbackAuditLog;
        /// <summary>
        /// The cancellation token source for step simulation task
        /// </summary>
        private CancellationTokenSource stepSimulationCts;

        /// <summary>
        /// The last event triggered if changed
        /// </summary>
        private FilterGraphState lastEventState;

        /// <summary>
        /// Whether we are simulating a step operation
        /// </summary>
        private bool isSimulatingStep;
        #endregion

        #region Ctor
        /// <summary>
        /// Constructor for AggregatedStreamController class.
        /// </summary>
        public AggregatedStreamController(
            IStreamSynchronizationService synchronizationService,
            IPlaybackAuditLog playbackAuditLog)
        {
            this.synchronizationService = synchronizationService;
            this.playbackAuditLog = playbackAuditLog;
            // The tolerance is set once here, before any stream is registered.
            this.synchronizationService.Tolerance = TimeSpan.FromMilliseconds(7);

            // Initially set default value to paused until playback command has been done
            this.IsPaused = true;
            // The controller starts empty and paused until a stream is registered and play is
            // requested.
            this.IsEmpty = true;
        }
        #endregion

        #region Events
        /// <summary>
        /// Aggregated event which key on when state is changed, paused, playing etc...
        /// </summary>
        public event EventHandler<EventArgs<FilterGraphState>> StateChanged;

        /// <summary>
        /// Event is fired when media is ended.
        /// </summary>
        public event EventHandler<AggregatedMediaEndedEventArgs> MediaEnded;

        /// <summary>
        /// Aggregated event which key on on when buffering starts and stops.
        /// </summary>
        public event EventHandler<EventArgs<bool>> BufferingChanged;

        /// <summary>
        /// Play started is sent when play is done
        /// </summary>
        public event EventHandler PlayStarted;
        #endregion
        #region Properties
        /// <summary>
        /// Returns combined state of all stream controllers (those that are not yet registered are ignored). 
        /// Combined state is aggregated by following rule : if any of them is Playing, all will be reported as playing; if none of them is Playing, but at least one of them is Paused, all will be reported as Paused; if none is Playing or Paused, all are reported as Stopped.
        /// </summary>
        public FilterGraphState GraphState
        {
            get
            {
                // While a backward step is being simulated this always reports Playing, whatever
                // the streams report, so the real state is hidden until the simulation task clears
                // the flag.
                return syncLock.Read(() =>
                {
                    if (!this.isSimulatingStep)
                    {
                        return AggregatedHelpers.GetGraphState(this.streamControllerDataDictionary.Values.Select(d => d.StreamController));
                    }
                    else
                    {
                        return FilterGraphState.Playing;
                    }
                });
            }
        }

        /// <summary>
        /// Gets or sets synchronization position.
        /// </summary>
        public DateTime? UtcPosition
        {
            get { return this.synchronizationService.GetPosition(false); }
            set
            {
                // Only UTC or null is accepted.
                Parameter.Requires(!value.HasValue || value.Value.Kind == DateTimeKind.Utc);

                this.SetPosition(value);
            }
        }

        /// <summary>
        /// Property is true when graph is paused.
        /// </summary>
        public bool IsStreamPaused => isSimulatingStep || GraphState == FilterGraphState.Paused;

        /// <summary>
        /// Is true when paused. Initial value is true to avoid play when is not time.
        /// </summary>
        public bool IsPaused
        {
            get => Property(() => IsPaused);
            set
            {
                // Sets the notifying property first, then mirrors the value to the synchronization
                // service, so both stay in step.
                Set(() => IsPaused, value);
                this.synchronizationService.IsPaused = value;
            }
        }

        /// <summary>
        /// Determines whether a stream is being added.
        /// </summary>
        public bool IsAddingStream => this.synchronizationService.IsAddingStream;

        /// <summary>
        /// Get whether the controller is empty
        /// </summary>
        public bool IsEmpty
        {
            get => Property(() => IsEmpty);
            set => Set(() => IsEmpty, value);
        }

        /// <summary>
        /// Gets number of aggregated controllers in the aggregation.
        /// </summary>
        public int Count
        {
            get
            {
                return syncLock.Read(() =>
                {
                    // Streams in the Empty state are not counted.
                    return streamControllerDataDictionary.Values.Count(d => d.StreamController.GraphState != FilterGraphState.Closed);
                });
            }
        }

        /// <summary>
        /// Determines whether the service is buffering.
        /// </summary>
        public bool IsBuffering => this.synchronizationService.IsBuffering;

        #endregion

        #region Public methods
        /// <summary>
        /// Registers an stream to do a time offset treatment in position getter
        /// </summary>
        /// <param name="id">The identifier of the stream controller that is starting</param>
        public void RegisterStreamStarting(Guid id)
        {
            this.synchronizationService.RegisterStreamStarting(id);
        }

        /// <summary>
        /// Unregisters an stream so it doesn't do a time offset treatment in position getter anymore
        /// </summary>
        /// <param name="id">The identifier of the stream controller that has finished starting</param>
        public void UnregisterStreamStarting(Guid id)
        {
            this.synchronizationService.UnregisterStreamStarting(id);
        }

        /// <summary>
        /// Stops the video
        /// </summary>
        /// <param name="remember">If is true is remembered the play operation as a primary user action</param>
        public void Pause(bool remember = true)
        {
            // With remember, the user intent is stored, and the IsPaused setter also forwards it
            // to the service even if buffering later causes the command to be ignored.
            if (remember)
            {
                this.IsPaused = true;
            }

            this.syncLock.Read(() =>
            {
                // While buffering the command is dropped entirely. With remember false, the
                // service pause flag is not changed either.
                if (this.synchronizationService.IsBuffering)
                {
                    Log.Debug("Is buffering, ignore pause command");

                    return;
                }
                else if (!remember)
                {
                    // Set top pause justly when Ui wants to do it (is the really belief of user action)
                    this.synchronizationService.IsPaused = true;
                }

                if (this.synchronizationService.IsAddingStream)
                {
                    Log.Debug("Is adding stream, ignore pause command");

                    return;
                }

                // Every stream is paused, and a stop entry is then written for each one, whether
                // or not it was playing.
                AggregatedHelpers.Pause(this.streamControllerDataDictionary.Values.Select(d => d.StreamController), synchronizePosition: false);
                foreach (StreamControllerData controllerData in this.streamControllerDataDictionary.Values)
                {
                    playbackAuditLog.AuditLogStop(controllerData.Camera, controllerData.StreamController.UtcPosition);
                }
            });
        }

        /// <summary>
        /// Plays the video
        /// </summary>
        /// <param name="remember">If is true is remembered the play operation as a primary user action</param>
        /// <param name="sendEvent">True when send playback start event to subscribers</param>
        public void Play(bool remember = true, bool sendEvent = false)
        {
            // The intent is stored before the buffering and adding checks, so it survives when the
            // command itself is ignored.
            if (remember)
            {
                this.IsPaused = false;
            }

            this.syncLock.Read(() =>
            {
                if (this.synchronizationService.IsBuffering)
                {
                    Log.Debug("Is buffering, ignore play command");

                    return;
                }
                else if (!remember)
                {
                    // Set top pause justly when Ui wants to do it (is the really belief of user action)
                    this.synchronizationService.IsPaused = false;
                }

                if (this.synchronizationService.IsAddingStream)
                {
                    Log.Debug("Is adding stream, ignore play command");

                    return;
                }

                // Play is only sent to streams when neither buffering nor adding a stream is in
                // progress.
                AggregatedHelpers.Play(this.streamControllerDataDictionary.Values.Select(d => d.StreamController));
            });

            // Send event out to subscribers if needed
            if (sendEvent)
            {
                // Raised even when play was ignored because of buffering or an ongoing add.
                this.PlayStarted?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Steps the video
        /// </summary>
        /// <param name="steps">The number of steps to run.</param>
        public void Step(int steps)
        {
            // This is checked before taking the lock to return early. It is checked again inside
            // the lock because the value can change while waiting.
            if (this.synchronizationService.IsAddingStream)
            {
                return;
            }

            this.syncLock.Read(() =>
            {
                // Stepping needs every stream Paused. A single stream in any other state,
                // including Empty, blocks the step.
                if ((steps == 0) ||
                    this.synchronizationService.IsBuffering ||
                    this.synchronizationService.IsAddingStream ||
                    this.isSimulatingStep ||
                    this.streamControllerDataDictionary.Values.Any(d => d.StreamController.GraphState != FilterGraphState.Paused))
                {
                    return;
                }

                if (steps > 0)
                {
                    // Check frame rate on all of them
                    if (this.streamControllerDataDictionary.Select(d => d.Value.StreamController.Metrics.TargetFrameRate).Distinct((left, right) => Math.Abs(left - right) < 0.01).Count() == 1)
                    {
                        // Same frame rate for all, step equal for all
                        AggregatedHelpers.ForEach(
                            this.streamControllerDataDictionary.Values.Select(v => v.StreamController),
                            controller => controller.Step((uint)steps));
                    }
                    else
                    {
                        // Highest rate first. Ties are broken by the later position, so the
                        // reference stream is the one furthest ahead.
                        List<IStreamController> repeated = this.streamControllerDataDictionary.Select(d => d.Value.StreamController).OrderByDescending(d => d.Metrics.TargetFrameRate).ThenByDescending(d => d.UtcPosition).ToList();
                        IStreamController fastest = repeated.FirstOrDefault();
                        if (fastest == null)
                        {
                            return;
                        }

                        // Get another stream at same rate(group them as frame+time)
                        double frameRate = fastest.Metrics.TargetFrameRate;
                        // A zero or negative rate would divide by zero or step backwards, so 5 fps
                        // is assumed. That is 200 ms per step, and 3 steps is 600 ms.
                        if (frameRate <= 0)
                        {
                            frameRate = 5;
                        }

                        // The target for the other streams is the fastest stream's position plus
                        // steps frames at its rate. For example, 2 steps at 25 fps is +80 ms.
                        DateTime newPosition = fastest.UtcPosition.AddMilliseconds(steps * 1000d / frameRate);

                        // Do real operation
                        List<IStreamController> sameFastControllers = repeated.Where(c => Math.Abs(c.Metrics.TargetFrameRate - frameRate) < 0.01).ToList();
                        List<IStreamController> restOfControllers = repeated.Except(sameFastControllers).ToList();
                        sameFastControllers.ForEach(controller => controller.Step((uint)steps));
                        // Streams at other rates are moved to the computed time rather than
                        // stepped by frames, so they stay aligned with the fastest group.
                        restOfControllers.ForEach(controller => AggregatedHelpers.Step(controller, newPosition));
                    }
                }
                else
                {
                    // Simulate step by setting position directly, this is a hack for the bug where the filter graph doesn't return state paused after a step backwards
                    // Cancel any previous simulation task
                    // The source is swapped in one step, so either this step or the delayed task
                    // of the previous one disposes the previous source, never both.
                    CancellationTokenSource cts = new CancellationTokenSource();
                    CancellationTokenSource previousCts = Interlocked.Exchange(ref this.stepSimulationCts, cts);
                    previousCts?.Cancel();
                    previousCts?.Dispose();
                    CancellationToken ct = cts.Token;

                    // Get minimum frame rate within controllers
                    double frameRate = this.streamControllerDataDictionary.Values.Select(s => s.StreamController.Metrics.TargetFrameRate).OrderBy(d => d).FirstOrDefault();
                    if (frameRate <= 0)
                    {
                        frameRate = 5;
                    }

                    // Steps back by the slowest rate among the streams. For example, steps = -2 at
                    // 10 fps moves back 200 ms. If the position is null, pos stays null and is
                    // passed on as it is.
                    DateTime? pos = this.synchronizationService.GetPosition(true)?.AddMilliseconds(steps * 1000d / frameRate);
                    DateTime? end = this.streamControllerDataDictionary.Select(pair => pair.Value.RecordingModel.End).OrderByDescending(d => d).FirstOrDefault();
                    // This clamps to the latest recording end. If pos or end is null, the lifted
                    // comparison is false and no clamp is applied.
                    if (pos > end)
                    {
                        pos = end;
                    }

                    this.synchronizationService.SetPosition(pos);
                    this.isSimulatingStep = true;
                    this.RaiseFilterGraphStateEvent(FilterGraphState.Playing);
                    // After 50 ms the flag is cleared and the real combined state is raised. A
                    // newer backward step cancels this token, so an older task can never clear the
                    // flag set by the newer step.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await Task.Delay(50, ct);
                            ct.ThrowIfCancellationRequested();
                            this.isSimulatingStep = false;
                            FilterGraphState state = this.GraphState;
                            this.RaiseFilterGraphStateEvent(state);
                            // Disposes the source created for this step, only while no newer
                            // step has replaced it.
                            if (Interlocked.CompareExchange(ref this.stepSimulationCts, null, cts) == cts)
                            {
                                cts.Cancel();
                                cts.Dispose();
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                    }, ct).FailOnFaulted();
                }
            });
        }

        /// <summary>
        /// Registers the stream.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="recordingModel">The recording model.</param>
        /// <param name="camera">The camera</param>
        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera)
        {
            Parameter.RequiresNotNull(controller);
            Parameter.RequiresNotNull(recordingModel);
            Parameter.RequiresNotNull(camera);

            // Duplicates are detected under a read lock. The stream is registered with the
            // synchronization service before the write lock, so the service call is never made
            // while the write lock is held.
            bool byPassWrite = this.syncLock.Read(() =>
            {
                return this.streamControllerDataDictionary.ContainsKey(id);
            });

            if (byPassWrite)
            {
                // Don't modify using write
                return;
            }

            this.synchronizationService.RegisterStream(id, controller);

            this.syncLock.Write(() =>
            {
                this.streamControllerDataDictionary.Add(id, new StreamControllerData(camera, recordingModel, controller));
                controller.StateChanged += this.OnStateChanged;
                controller.MediaEnded += this.OnMediaEnded;
                controller.BufferingChanged += this.OnBufferingChanged;

                // Send to lastest listener the same event when adding one
                this.OnBufferingChanged(this, new BufferingChangedEventArgs(controller.IsBuffering));
                this.IsEmpty = false;
            });

            // Raised outside the write lock because GraphState takes the read lock itself. It
            // fires only if the combined state differs from the last one raised.
            this.RaiseFilterGraphStateEvent(this.GraphState);
        }

        /// <summary>
        /// Unregisters the stream.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void UnregisterStream(Guid id)
        {
            // The synchronization service is unregistered even when the id is not in the
            // dictionary.
            this.synchronizationService.UnregisterStream(id);
            this.syncLock.Write(() =>
            {
                if (!this.streamControllerDataDictionary.ContainsKey(id))
                {
                    return;
                }

                StreamControllerData controllerData = this.streamControllerDataDictionary[id];
                controllerData.StreamController.StateChanged -= this.OnStateChanged;
                controllerData.StreamController.MediaEnded -= this.OnMediaEnded;
                controllerData.StreamController.BufferingChanged -= this.OnBufferingChanged;
                this.streamControllerDataDictionary.Remove(id);
                // IsEmpty counts every entry, including controllers in the Empty state, unlike
                // Count, which excludes them.
                this.IsEmpty = !this.streamControllerDataDictionary.Any();
                // A stop entry is written only when the stream was playing at removal, pairing it
                // with the start entry written on Playing.
                if (controllerData.StreamController.GraphState == FilterGraphState.Playing)
                {
                    this.playbackAuditLog.AuditLogStop(controllerData.Camera, controllerData.StreamController.UtcPosition);
                }
            });
            // The removal can change the combined state, so it is re-evaluated outside the write
            // lock.
            this.RaiseFilterGraphStateEvent(this.GraphState);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="pos">The position.</param>
        private void SetPosition(DateTime? pos)
        {
            // For each controller, reject those that aren't in the playback period
            foreach (KeyValuePair<Guid, StreamControllerData> item in this.streamControllerDataDictionary.ToList())
            {
                if ((item.Value.RecordingModel.Start.HasValue && pos < item.Value.RecordingModel.Start) ||
                    (item.Value.RecordingModel.End.HasValue && pos > item.Value.RecordingModel.End))
                {
                    // Streams whose recording does not cover the new position are dropped before
                    // the position is applied.
                    this.UnregisterStream(item.Key);
                }
            }

            // Refresh the position
            this.synchronizationService.SetPosition(pos);
        }

        /// <summary>
        /// Raised when buffering changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BufferingChangedEventArgs"/> instance containing the event data.</param>
        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            this.BufferingChanged?.Invoke(this, new EventArgs<bool>(e.IsBuffering));
        }

        /// <summary>
        /// Raised when state changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="GraphStateChangedEventArgs"/> instance containing the event data.</param>
        private void OnStateChanged(object sender, GraphStateChangedEventArgs e)
        {
            // Notifies IsStreamPaused manually because it is computed from stream states rather
            // than stored.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsStreamPaused)));
            FilterGraphState newState = this.GraphState;
            this.RaiseFilterGraphStateEvent(newState);
            if (e.State == FilterGraphState.Playing)
            {
                // Log playback on START action if it's a camera otherwise ignore (it's a map for instance)
                StreamControllerData controllerData = this.syncLock.Read(() => this.streamControllerDataDictionary.Values.FirstOrDefault(sd => sd.StreamController.SurfaceId == e.RenderSurfaceId));
                if (controllerData == null)
                {
                    return;
                }

                if (e.State == FilterGraphState.Playing)
                {
                    this.playbackAuditLog.AuditLogStart(controllerData.Camera, controllerData.StreamController.UtcPosition);
                }
            }
        }

        /// <summary>
        /// Raises the filter graph state event if it changed.
        /// </summary>
        /// <param name="newState">The new state.</param>
        private void RaiseFilterGraphStateEvent(FilterGraphState newState)
        {
            // Duplicate states are suppressed, so subscribers see only real transitions, including
            // those forced by the step simulation.
            if (newState == this.lastEventState)
            {
                return;
            }

            this.lastEventState = newState;
            this.StateChanged?.Invoke(this, new EventArgs<FilterGraphState>(newState));
        }

        /// <summary>
        /// Raised when media ends.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MediaEndedEventArgs"/> instance containing the event data.</param>
        private void OnMediaEnded(object sender, MediaEndedEventArgs e)
        {
            // When no stream matches the surface, the event is still raised, with a null
            // recording.
            StreamControllerData controller = this.syncLock.Read(() => this.streamControllerDataDictionary.Values.FirstOrDefault(d => d.StreamController.SurfaceId == e.RenderSurfaceId));
            this.MediaEnded?.Invoke(sender, new AggregatedMediaEndedEventArgs(e, controller?.RecordingModel));
        }

        #endregion
    }
}
