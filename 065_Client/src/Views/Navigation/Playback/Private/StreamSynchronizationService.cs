/*
 * Keeps a set of stream controllers, keyed by id, playing in step. Announcing a starting stream
 * pauses every registered controller, and once no stream is still starting, AfterAdd runs on the
 * UI thread at ContextIdle and resumes play unless paused or buffering. BufferingChanged events
 * from each controller feed HandleIsBuffering. With two or more streams it pauses all of them and
 * realigns them to the fastest position. When buffering ends it schedules AfterBufferingAsync to
 * resume after a UI idle wait and a short delay. The controller map, starting list,
 * isHandlingBuffering and cts are changed only inside syncLock.Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.UIDispatcher;
using Client.Common.Extensions.System.Threading;

namespace Client.Views.Navigation.Playback.Private
{
    internal class StreamSynchronizationService : IStreamSynchronizationService
    {
        //waiting to give the streams time to buffer properly before starting to play
        private readonly TimeSpan bufferPlayDelay = TimeSpan.FromMilliseconds(600);
        private readonly IDispatcherService dispatcherService;
        //a list of the controllers we currently are handling
        private readonly IDictionary<Guid, IStreamController> controllers = new Dictionary<Guid, IStreamController>();
        private readonly ReaderWriterLock syncLock = new ReaderWriterLock();
        /// <summary>
        /// Ids announced by RegisterStreamStarting but not yet registered or cancelled; while it is
        /// non-empty, IsAddingStream stays true and play is held back.
        /// </summary>
        private readonly IList<Guid> startingStreams = new List<Guid>();
        /// <summary>
        /// Set when a multi-stream buffering pause begins and cleared when AfterBufferingAsync runs
        /// its check or the set drops to one stream; it stops a repeated pause and makes AfterAdd
        /// skip playing.
        /// </summary>
        private bool isHandlingBuffering;
        /// <summary>
        /// Cancels the pending AfterBufferingAsync; it is cancelled on every buffering change, so
        /// only the latest end of buffering can lead to play.
        /// </summary>
        private CancellationTokenSource cts;

        public StreamSynchronizationService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Largest gap allowed between a requested position and a controller's UtcPosition before
        /// that controller is moved; left at zero, only exact matches are left alone.
        /// </summary>
        public TimeSpan Tolerance { get; set; }
        public bool IsPaused { get; set; }
        public bool IsBuffering { get; set; }
        public bool IsAddingStream { get; private set; }

        public void RegisterStreamStarting(Guid id)
        {
            syncLock.Write(() =>
                                {
                                    // A repeated announcement for the same id is ignored, so it
                                    // never pauses twice.
                                    if (startingStreams.Contains(id)) return;
                                    startingStreams.Add(id);
                                    IsAddingStream = true;
                                    // Only the first of overlapping starts pauses the others;
                                    // later ones just join the list.
                                    if (startingStreams.Count == 1) //start of adding stream
                                    {
                                        AggregatedHelpers.Pause(controllers.Values, true, true);
                                        Log.Debug("Starting a new stream {0}, Pause!", id);
                                    }
                                });
        }

        public void UnregisterStreamStarting(Guid id)
        {
            syncLock.Write(() =>
                                {
                                    if (startingStreams.Contains(id) == false) return;
                                    startingStreams.Remove(id);
                                    Log.Debug("Cancelling starting a new stream {0}", id);
                                    // Play is not resumed here but through AfterAdd at
                                    // ContextIdle, which rechecks the list because another stream
                                    // may have started meanwhile.
                                    if (startingStreams.Count == 0)
                                        dispatcherService.BeginDispatchOnUIThread(AfterAdd, DispatcherPriority.ContextIdle);
                                });
        }

        public void RegisterStream(Guid id, IStreamController controller)
        {
            syncLock.Write(() =>
                                {
                                    // The id may never have been announced, in which case this
                                    // removal does nothing; the Add below throws for an id that is
                                    // already registered.
                                    startingStreams.Remove(id);
                                    controllers.Add(id, controller);
                                    controller.BufferingChanged += OnBufferingChanged;
                                    // IsBuffering is recomputed to include the new controller, but
                                    // HandleIsBuffering is not run, so no buffering pause starts
                                    // here.
                                    IsBuffering = AggregatedHelpers.GetIsBuffering(controllers.Values);
                                    Log.Debug("Stream started {0}", id);
                                    if (startingStreams.Count == 0)
                                        dispatcherService.BeginDispatchOnUIThread(AfterAdd, DispatcherPriority.ContextIdle);
                                });
        }

        public void UnregisterStream(Guid id)
        {
            syncLock.Write(() =>
                                {
                                    if (!controllers.ContainsKey(id))
                                        return;

                                    var controller = controllers[id];
                                    controller.BufferingChanged -= OnBufferingChanged;
                                    controllers.Remove(id);
                                    Log.Debug("Stream removed {0}", id);

                                    // Removing a stream can end buffering or leave one stream, so
                                    // the remaining set is re-evaluated, which may schedule or
                                    // start play.
                                    if (controllers.Any())
                                    {
                                        if (IsBuffering)
                                        {
                                            HandleIsBuffering();
                                        }
                                    }
                                    else
                                    {
                                        //the last stream was removed, halt waiting to play.
                                        cts?.Cancel();
                                        cts?.Dispose();
                                        cts = null;
                                        // Cleared so that a later AfterAdd is not blocked by a
                                        // pause that no longer has streams.
                                        isHandlingBuffering = false;
                                    }
                                });
        }

        public void SetPosition(DateTime? pos)
        {
            //protect for update reversing of order of streams lists
            syncLock.Read(()=> SetPositionInternal(pos, controllers.Values.Where(IsActiveStream)));
        }

        public DateTime? GetPosition(bool slowest)
        {
            return syncLock.Read(() =>
                              {
                                  var filteredControllers = controllers.Values.Where(IsActiveStream);
                                  // Only Running or Paused controllers with a non-negative
                                  // Position count; slowest picks the earliest of their positions,
                                  // otherwise the latest.
                                  return slowest ? filteredControllers.GetSlowestPosition() : filteredControllers.GetFastestPosition();
                              }
                  );
        }

        private void SetPositionInternal(DateTime? pos, IEnumerable<IStreamController> streamControllers)
        {
            // A null position, for example from GetPosition with no active stream, leaves every
            // controller untouched.
            if (pos.HasValue == false) return;

            Parameter.Requires(pos.Value.Kind == DateTimeKind.Utc);

            // Controllers already within Tolerance are skipped, so only the ones that drifted are
            // seeked.
            streamControllers
                .Where(c => VerifyPosition(pos, c) == false)
                .SetPosition(pos);
        }

        private static bool IsActiveStream(IStreamController controller)
        {
            var state = FilterGraphState.Unknown;
            // A null controller or a negative Position keeps the state Unknown, which counts as
            // inactive.
            if (controller != null && controller.Position >= TimeSpan.Zero)
                state = controller.GraphState;
            return state == FilterGraphState.Running || state == FilterGraphState.Paused;
        }

        /// <summary>
        /// Wait for all streams to be running, then wait for a delay,
        /// and then start playing of all streams.
        /// </summary>
        private async Task AfterBufferingAsync(CancellationToken ct)
        {
            try
            {
                // Waiting for an empty UI-thread action at ContextIdle lets pending UI work run
                // before the delay starts.
                await dispatcherService.DispatchOnUIThreadAsync(() => { }, DispatcherPriority.ContextIdle);
                ct.ThrowIfCancellationRequested();

                // If a new buffering change cancels the token during the delay, this throws and
                // the catch below ends the method quietly.
                await Task.Delay(bufferPlayDelay, ct);

                syncLock.Write(() =>
                                    {
                                        // A cancellation that arrives after the delay but before
                                        // the lock is taken is caught here instead of by the
                                        // exception.
                                        if (ct.IsCancellationRequested || isHandlingBuffering == false) return;
                                        isHandlingBuffering = false;
                                        // The flag is already cleared even when play is withheld,
                                        // so AfterAdd can play later once adding ends.
                                        if (IsAddingStream || IsPaused)
                                            return;
                                        AggregatedHelpers.Play(controllers.Values);
                                        Log.Debug("The streams has stopped buffering, Play!");
                                    });
            }
            catch (OperationCanceledException)
            {
                //because we have awaiting's after the .Write we should catch cancellations
            }
        }

        private void AfterAdd()
        {
            syncLock.Write(() =>
                                {
                                    // Another stream may have been announced since this was
                                    // queued; its own completion will queue AfterAdd again.
                                    if (startingStreams.Count > 0) return;
                                    IsAddingStream = false;

                                    // During buffering, play is left to AfterBufferingAsync rather
                                    // than started here.
                                    if (IsPaused || IsBuffering || isHandlingBuffering)
                                        return;

                                    AggregatedHelpers.Play(controllers.Values);
                                    Log.Debug("All starting streams are finished, Play!");
                                });
        }

        private bool VerifyPosition(DateTime? pos, IStreamController controller)
        {
            // For example, with Tolerance 100 ms and a gap of 250 ms the absolute ticks exceed the
            // limit, so false is returned and the controller gets repositioned; a null difference
            // also returns false.
            var dif = pos - controller.UtcPosition;
            return dif != null && Math.Abs(dif.Value.Ticks) <= Tolerance.Ticks;
        }

        private void HandleIsBuffering(bool isCurrentBuffering = false)
        {
            // Each buffering change first drops any pending resume, so a stream that buffers again
            // during the delay cancels the play.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            // The reporting stream's flag counts even if the aggregate has not caught up yet.
            IsBuffering = isCurrentBuffering || AggregatedHelpers.GetIsBuffering(controllers.Values);
            // With one stream or none there is nothing to keep in step, so an ongoing buffering
            // pause is ended and play resumes unless paused or adding.
            if (controllers.Count <= 1)
            {
                if (isHandlingBuffering && IsPaused == false && IsAddingStream == false)
                {
                    Log.Debug("Never handle buffering if less than 2 streams, Play!");
                    AggregatedHelpers.Play(controllers.Values);
                }
                isHandlingBuffering = false;
            }
            else
            {
                if (IsBuffering)
                {
                    if (isHandlingBuffering) return;
                    isHandlingBuffering = true;
                    // While a stream is being added the controllers are already paused by
                    // RegisterStreamStarting, so only the flag is set.
                    if (IsAddingStream) return;
                    AggregatedHelpers.Pause(controllers.Values, true, true);
                    // Every active stream is moved to the fastest position (slowest is false), so
                    // the streams that lag catch up while paused.
                    SetPosition(GetPosition(false));
                    Log.Debug("The streams is buffering, Pause!");
                }
                else
                {
                    // Buffering has ended for all streams; resuming is deferred to
                    // AfterBufferingAsync, which acts only if isHandlingBuffering is still set.
                    cts = new CancellationTokenSource();
                    var ct = cts.Token;
                    Task.Run(() => AfterBufferingAsync(ct), ct).FailOnFaulted();
                }
            }
        }

        private void OnBufferingChanged(object sender, Telvonex.MediaEngine.Streaming.Events.BufferingChangedEventArgs e)
        {
            // Never change lock without comment! This is not enforced by compiler.
            syncLock.Write(() => HandleIsBuffering(e.IsBuffering));
        }
    }
}
