/*
 * Coordinates a set of registered stream controllers so they play, pause, step and seek as one
 * unit, keyed by a Guid stream id. Each entry pairs a controller with its camera and recording,
 * and the dictionary is guarded by a reader-writer lock. Commands go to the synchronization
 * service or to every controller through AggregatedHelpers, and are held back while the service is
 * buffering or adding a stream. Controller events are re-raised as aggregated events, with state
 * changes suppressed when they repeat the last raised state. Start and stop are written to the
 * playback audit log per camera. RegisterStream attaches the event handlers and UnregisterStream
 * detaches them.
 */
using System.ComponentModel;
using System.Linq;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;

using Client.Common.Cameras.Data;
using Client.Common.Extensions.System.Threading;
using Client.Common.UI.Controls.TimeLine;

using EventArgs = System.EventArgs;
using AggregatedHelpers = Client.Views.Navigation.Playback.Private.AggregatedHelpers;

namespace Client.Views.Tab.Playback.Private
{
    class AggregatedStreamController : Notifier, IAggregatedStreamController
    {
        private readonly IStreamSynchronizationService synchronizationService;
        private readonly IPlaybackAuditLog playbackAuditLog;
        /// <summary>
        /// Cancellation source of the pending backward-step simulation, or null once that
        /// simulation has finished and disposed it.
        /// </summary>
        private CancellationTokenSource? stepSimulationCts;
        /// <summary>
        /// Last state raised through StateChanged; it starts as default(FilterGraphState), so a
        /// first state equal to that default is not raised.
        /// </summary>
        private FilterGraphState lastEventState;
        /// <summary>
        /// True during the 50 ms after a backward step. While set, GraphState reports Playing and
        /// Step ignores further steps.
        /// </summary>
        private bool isSimulatingStep;

        /// <summary>
        /// Entries are added and removed only inside syncLock.Write, in RegisterStream and
        /// UnregisterStream.
        /// </summary>
        readonly IDictionary<Guid, StreamControllerData> streamControllerDataDictionary = new Dictionary<Guid, StreamControllerData>();
        readonly ReaderWriterLock syncLock = new();

        public AggregatedStreamController(IStreamSynchronizationService synchronizationService, IPlaybackAuditLog playbackAuditLog)
        {
            this.synchronizationService = synchronizationService;
            this.playbackAuditLog = playbackAuditLog;

            synchronizationService.Tolerance = TimeSpan.FromMilliseconds(3);

            // Starts paused and empty until streams are registered and Play is called.
            IsPaused = true;
            IsEmpty = true;
        }

        public event EventHandler<EventArgs<FilterGraphState>>? StateChanged;

        public event EventHandler<AggregatedMediaEndedEventArgs>? MediaEnded;

        public event EventHandler<EventArgs<bool>>? BufferingChanged;

        public event EventHandler PlayStarted;

        /// <summary>
        /// During a step simulation this reports Playing whatever the controllers are doing.
        /// Otherwise the state is combined over every registered controller, closed ones included.
        /// </summary>
        public FilterGraphState GraphState => syncLock.Read(() =>
            {
                if (isSimulatingStep)
                {
                    return FilterGraphState.Playing;
                }

                return AggregatedHelpers.GetGraphState(streamControllerDataDictionary.Values.Select(d => d.StreamController));
            });

        public DateTime? UtcPosition
        {
            get => synchronizationService.GetPosition(false);
            set
            {
                // Only a null or UTC value is accepted. SetPosition may unregister streams whose
                // recording does not cover the new position.
                Parameter.Requires(!value.HasValue || value.Value.Kind == DateTimeKind.Utc, nameof(UtcPosition));
                SetPosition(value);
            }
        }

        /// <summary>
        /// Reflects the controllers, or a running step simulation, whereas IsPaused holds the
        /// intent remembered by Play and Pause.
        /// </summary>
        public bool IsStreamPaused => isSimulatingStep || GraphState == FilterGraphState.Paused;

        public bool IsPaused
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsAddingStream => synchronizationService.SynchronizationState == StreamSynchronizationState.Adding;

        public bool IsEmpty
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Counts only controllers that are not closed, unlike IsEmpty, which turns false as soon
        /// as any stream is registered.
        /// </summary>
        public int Count => syncLock.Read(() => streamControllerDataDictionary.Values.Count(d => d.StreamController.GraphState != FilterGraphState.Closed));

        public bool IsBuffering => synchronizationService.SynchronizationState == StreamSynchronizationState.Buffering;

        public void RegisterStreamStarting(Guid id)
        {
            synchronizationService.RegisterStreamStarting(id);
        }
        public void UnregisterStreamStarting(Guid id)
        {
            synchronizationService.UnregisterStreamStarting(id);
        }

        /// <summary>
        /// With remember set, the pause intent is stored in IsPaused and ShouldResumePlayback even
        /// when the controllers are left alone because the service is buffering or adding. A stop
        /// is audited for every registered stream, including ones already paused.
        /// </summary>
        public void Pause(bool remember = true)
        {
            if (remember)
            {
                IsPaused = true;
            }

            syncLock.Read(() =>
            {
                if (remember)
                {
                    synchronizationService.ShouldResumePlayback = false;
                }

                if (synchronizationService.SynchronizationState == StreamSynchronizationState.Buffering)
                {
                    Log.Debug("Is buffering, ignore pause command");
                    return;
                }

                if (synchronizationService.SynchronizationState == StreamSynchronizationState.Adding)
                {
                    Log.Debug("Is adding stream, ignore pause command");
                    return;
                }

                AggregatedHelpers.Pause(streamControllerDataDictionary.Values.Select(d => d.StreamController));

                foreach (var d in streamControllerDataDictionary.Values)
                {
                    playbackAuditLog.AuditLogStop(d.Camera, d.StreamController.UtcPosition);                    
                }
            });
        }

        /// <summary>
        /// Mirrors Pause: the intent is stored even when the command is ignored. PlayStarted is
        /// raised whenever sendEvent is set, including when buffering or adding blocked the play.
        /// </summary>
        public void Play(bool remember = true, bool sendEvent = false)
        {
            if (remember)
            {
                IsPaused = false;
            }

            syncLock.Read(() =>
            {                
                if (remember)
                {
                    synchronizationService.ShouldResumePlayback = true;
                }

                if (synchronizationService.SynchronizationState == StreamSynchronizationState.Buffering)
                {
                    Log.Debug("Is buffering, ignore play command");
                    return;
                }

                if (synchronizationService.SynchronizationState == StreamSynchronizationState.Adding)
                {
                    Log.Debug("Is adding stream, ignore play command");
                    return;
                }

                AggregatedHelpers.Play(streamControllerDataDictionary.Values.Select(d => d.StreamController));                
            });

            if (sendEvent)
            {
                PlayStarted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does nothing for zero steps, for a synchronization state other than None, during a step
        /// simulation, or when any controller is not paused. Forward steps advance frames; backward
        /// steps are simulated by seeking.
        /// </summary>
        public void Step(int steps)
        {
            if(synchronizationService.SynchronizationState == StreamSynchronizationState.Adding)
            {
                return;
            }

            syncLock.Read(() =>
            {               
                if (steps == 0 ||
                    synchronizationService.SynchronizationState != StreamSynchronizationState.None ||
                    isSimulatingStep ||
                    streamControllerDataDictionary.Values.Any(d => d.StreamController.GraphState != FilterGraphState.Paused))
                {
                    return;
                }
                
                if (steps > 0)
                {
                    var frameRates = streamControllerDataDictionary.Select(d => d.Value.StreamController.Metrics.TargetFrameRate);
                    // Frame rates closer than 0.01 count as equal.
                    var distinctFrameRates = frameRates.Distinct((left, right) => Math.Abs(left - right) < 0.01);

                    // When all streams share one rate, every controller steps natively and they
                    // stay aligned. An empty dictionary gives zero rates, falls through, and
                    // returns at the null check below.
                    if (distinctFrameRates.Count() == 1)
                    {
                        AggregatedHelpers.ForEach(streamControllerDataDictionary.Values.Select(v => v.StreamController), controller =>
                        {
                            controller.Step((uint)steps);
                        });
                        return;
                    }                    

                    // The fastest stream is the reference; among equally fast streams, the one
                    // furthest ahead is used.
                    var list = streamControllerDataDictionary.Select(d => d.Value.StreamController)
                      .OrderByDescending(d => d.Metrics.TargetFrameRate)
                      .ThenByDescending(d => d.UtcPosition)
                      .ToList();

                    var first = list.FirstOrDefault();
                    if (first == null)
                    {
                        return;
                    }

                    var theFrameRate = first.Metrics.TargetFrameRate;
                    // A missing or zero rate falls back to 5 fps, which is 200 ms per step.
                    if (theFrameRate <= 0)
                    {
                        theFrameRate = 5;
                    }

                    var position = first.UtcPosition;

                    // For example, a reference at 25 fps stepping 2 frames gives 2 * 1000 / 25 =
                    // 80 ms past its position.
                    var newPosition = position.AddMilliseconds(steps * 1000 / theFrameRate);
                    // Streams at the reference rate step natively. All other streams are moved by
                    // AggregatedHelpers.Step to the reference's new position.
                    var condition = list.Where(c => Math.Abs(c.Metrics.TargetFrameRate - theFrameRate) < 0.01).ToList();
                    var others = list.Except(condition).ToList();
                  
                    condition.ForEach(controller =>
                    {
                        controller.Step((uint)steps);
                    });

                    others.ForEach(controller =>
                    {
                        AggregatedHelpers.Step(controller, newPosition);
                    });                                        
                }
                else
                {
                    // A backward step is simulated by seeking, not by stepping frames. Cancelling
                    // the previous source restarts the 50 ms window when steps arrive in quick
                    // succession.
                    // The source is swapped in one step, so either this step or the delayed task
                    // of the previous one disposes the previous source, never both.
                    var cts = new CancellationTokenSource();
                    var previousCts = Interlocked.Exchange(ref stepSimulationCts, cts);
                    previousCts?.Cancel();
                    previousCts?.Dispose();
                    var ct = cts.Token;

                    // Despite the name, the ascending order picks the lowest target rate. For
                    // rates 10 and 25 with steps -1, that is 10 fps, so the position moves back
                    // 100 ms. An empty dictionary yields 0 and then the 5 fps fallback.
                    var maxFrameRate = streamControllerDataDictionary.Values.Select(s => s.StreamController.Metrics.TargetFrameRate).OrderBy(d => d).FirstOrDefault();
                    if (maxFrameRate <= 0)
                    {
                        maxFrameRate = 5;
                    }

                    // A null position stays null, and the step then sets a null position.
                    var newPosition = synchronizationService.GetPosition(true)?.AddMilliseconds(steps * 1000 / maxFrameRate);

                    // Null end times sort lowest, so this is the latest known end. If every end is
                    // null, the comparison below is false and nothing is clamped.
                    var latestEndTime = streamControllerDataDictionary
                                         .Select(pair => pair.Value.RecordingModel.End)
                        .OrderByDescending(d => d)
                        .FirstOrDefault();

                    if (newPosition > latestEndTime)
                    {
                        newPosition = latestEndTime;
                    }

                    // Sets the position on the service directly rather than through SetPosition,
                    // so no stream is unregistered for falling outside its recording.
                    synchronizationService.SetPosition(newPosition);
                    // The flag and the Playing event come before the delay, so listeners see a
                    // short playing phase around the seek.
                    isSimulatingStep = true;
                    RaiseFilterGraphStateEvent(FilterGraphState.Playing);

#pragma warning disable CS4014
                    CrashOnFaultedTaskExtensions.CrashOnFaulted(Task.Run(async () =>
                    {
                        try
                        {
                            // If a newer step cancels this token, OperationCanceledException is
                            // swallowed below, and the flag and disposal are left to that step.
                            await Task.Delay(50, ct);
                            ct.ThrowIfCancellationRequested();

                            isSimulatingStep = false;
                            // Once the flag is cleared, GraphState reflects the controllers again.
                            // The event is raised only if that differs from the Playing state
                            // raised earlier.
                            var graphState = GraphState;
                            RaiseFilterGraphStateEvent(graphState);

                            // Only the source of this step is disposed; a newer step's source
                            // is left to that step.
                            if (Interlocked.CompareExchange(ref stepSimulationCts, null, cts) == cts)
                            {
                                await cts.CancelAsync();
                                cts.Dispose();
                            }
                        }
                        catch (OperationCanceledException)
                        {

                        }
                    }, ct));
#pragma warning restore CS4014
                }
            });
        }

        /// <summary>
        /// A duplicate id is ignored. The check and the insert use separate locks, and the stream
        /// is registered with the service between them.
        /// </summary>
        public void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera)
        {
            Parameter.RequiresNotNull(controller, nameof(controller));
            Parameter.RequiresNotNull(recordingModel, nameof(recordingModel));
            Parameter.RequiresNotNull(camera, nameof(camera));

            if (syncLock.Read(() => streamControllerDataDictionary.ContainsKey(id)))
            {
                return;
            }

            synchronizationService.RegisterStream(id, controller);

            syncLock.Write(() =>
            {
                streamControllerDataDictionary.Add(id, new StreamControllerData(camera, recordingModel, controller));

                controller.StateChanged += OnStateChanged;
                controller.MediaEnded += OnMediaEnded;
                controller.BufferingChanged += OnBufferingChanged;
                // Pushes the controller's current buffering state at once, so listeners do not
                // wait for its first change.
                OnBufferingChanged(this, new BufferingChangedEventArgs(controller.IsBuffering));
                IsEmpty = false;
            });

            // Raised after the write lock is released, because GraphState takes the read lock.
            RaiseFilterGraphStateEvent(GraphState);
        }

        public void UnregisterStream(Guid id)
        {
            // The service is told to unregister even for an id this class does not hold.
            synchronizationService.UnregisterStream(id);

            syncLock.Write(() =>
            {
                if (!streamControllerDataDictionary.TryGetValue(id, out var data))
                {
                    return;
                }

                data.StreamController.StateChanged -= OnStateChanged;
                data.StreamController.MediaEnded -= OnMediaEnded;
                data.StreamController.BufferingChanged -= OnBufferingChanged;

                streamControllerDataDictionary.Remove(id);

                IsEmpty = !streamControllerDataDictionary.Any();

                // A stop is audited only for a stream that was still playing, because Pause has
                // already audited the others.
                if (data.StreamController.GraphState == FilterGraphState.Playing)
                {
                    playbackAuditLog.AuditLogStop(data.Camera, data.StreamController.UtcPosition);                    
                }
            });

            RaiseFilterGraphStateEvent(GraphState);
        }

        /// <summary>
        /// Called only from the UtcPosition setter. For example, a recording from 10:00 to 10:05
        /// and a position of 10:06 cause that stream to be unregistered before the service seeks. A
        /// null position compares false and removes nothing.
        /// </summary>
        private void SetPosition(DateTime? pos)
        {
            // Iterates a copy because UnregisterStream removes entries from the dictionary.
            foreach (var pair in streamControllerDataDictionary.ToList())
            {
                if ((pair.Value.RecordingModel.Start != null && pos < pair.Value.RecordingModel.Start)  ||
                    (pair.Value.RecordingModel.End != null && pos > pair.Value.RecordingModel.End))
                {
                    UnregisterStream(pair.Key);
                }
            }

            synchronizationService.SetPosition(pos);
        }

        private void OnBufferingChanged(object? sender, BufferingChangedEventArgs e)
        {
            BufferingChanged?.Invoke(this, new EventArgs<bool>(e.IsBuffering));
        }

        /// <summary>
        /// Called for every controller state change. It always refreshes IsStreamPaused and the
        /// aggregate state, and audits a start only for the stream whose surface reported Playing.
        /// </summary>
        private void OnStateChanged(object? sender, GraphStateChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsStreamPaused)));
            RaiseFilterGraphStateEvent(GraphState);

            if (e.State != FilterGraphState.Playing)
            {
                return;
            }

            var streamControllerData = syncLock.Read(() => streamControllerDataDictionary.Values.FirstOrDefault(sd => sd.StreamController.SurfaceId == e.RenderSurfaceId));
            if (streamControllerData == null)
            {
                return;
            }

            if (e.State == FilterGraphState.Playing)
            {
                playbackAuditLog.AuditLogStart(streamControllerData.Camera, streamControllerData.StreamController.UtcPosition);                
            }
        }

        /// <summary>
        /// Drops repeats, so StateChanged fires only on an actual change of the aggregate state.
        /// </summary>
        private void RaiseFilterGraphStateEvent(FilterGraphState newState)
        {
            if(newState==lastEventState)
            {
                return;
            }
            lastEventState = newState;

            StateChanged?.Invoke(this, new EventArgs<FilterGraphState>(newState));
        }

        private void OnMediaEnded(object? sender, MediaEndedEventArgs e)
        {
            // The stream is found by render surface. If none matches, the event still fires with a
            // null recording model.
            var streamControllerData = syncLock.Read(() => streamControllerDataDictionary.Values.FirstOrDefault(d => d.StreamController.SurfaceId == e.RenderSurfaceId));

            // Keeps the original controller as sender, not this aggregate.
            MediaEnded?.Invoke(sender, new AggregatedMediaEndedEventArgs(e, streamControllerData?.RecordingModel!));
        }
    }
}
