/*
 * Keeps a set of stream controllers paused, positioned and playing together while streams are
 * being added or are buffering. Registration calls and controller events enqueue state-check
 * requests. The request that finds the queue empty starts HandleState on the thread pool, which
 * drains all pending requests and, under syncLock, steps SynchronizationState between None, Adding
 * and Buffering. Entering Adding or Buffering pauses every controller and seeks the active ones to
 * the fastest active position. When buffering ends, a delayed task resumes play if
 * ShouldResumePlayback is set. Tolerance decides which controllers are close enough to skip
 * seeking.
 */
namespace Client.Views.Tab.Playback.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Streaming.Events;
    using Telvonex.UI.UIDispatcher;
    using static Client.Views.Navigation.Playback.Private.AggregatedHelpers;
    
    internal class StreamSynchronizationService : IStreamSynchronizationService
    {
        private readonly IDispatcherService dispatcherService;
        
        /// <summary>
        /// Time to wait after buffering ends before playing again; any state check during the wait
        /// cancels it.
        /// </summary>
        private readonly TimeSpan bufferPlayDelay = TimeSpan.FromMilliseconds(600);
        private readonly object syncLock = new object();
        private readonly ConcurrentDictionary<Guid, IStreamController> controllers = new ConcurrentDictionary<Guid, IStreamController>();
        
        /// <summary>
        /// Used as a set of ids whose streams have been announced but have no controller yet.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, bool> startingStreams = new ConcurrentDictionary<Guid, bool>();
        
        /// <summary>
        /// Guarded by its own lock; while non-empty, a HandleState run is pending and new requests
        /// only join the queue.
        /// </summary>
        private readonly List<StreamSynchronizationState> stateCheckRequests = new List<StreamSynchronizationState>();
        /// <summary>
        /// Non-null only while a post-buffering resume is pending.
        /// </summary>
        private CancellationTokenSource? afterBufferCts;

        private bool shouldResumePlayback;
        /// <summary>
        /// Limits the fallback Play in the None state to one attempt per ShouldResumePlayback
        /// assignment.
        /// </summary>
        private bool hasRetriedPlay;

        public StreamSynchronizationService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        public TimeSpan Tolerance { get; set; }

        public bool ShouldResumePlayback
        {
            get => this.shouldResumePlayback;
            set
            {
                this.shouldResumePlayback = value;
                // Each assignment, even of the same value, allows one more fallback Play.
                this.hasRetriedPlay = false;
            }
        }

        public StreamSynchronizationState SynchronizationState { get; private set; }

        public void RegisterStreamStarting(Guid id)
        {
            // Ensure that each starting stream is only added once
            if (!this.startingStreams.TryAdd(id, true))
            {
                return;
            }

            Log.Debug("A stream is being added {0}", id);
            // The Adding request makes the next check pause all current streams until no stream is
            // still starting.
            this.EnqueueStateCheck(StreamSynchronizationState.Adding);
        }

        public void UnregisterStreamStarting(Guid id)
        {
            if (!this.startingStreams.TryRemove(id, out _))
            {
                return;
            }

            Log.Debug("Cancelling starting a new stream {0}", id);
            // A plain check lets the Adding state finish if this was the last starting stream.
            this.EnqueueStateCheck();
        }

        public void RegisterStream(Guid id, IStreamController controller)
        {
            Log.Debug("Stream started {0}", id);
            // Moves the id from starting to registered, so a check can leave Adding once no ids
            // remain.
            this.startingStreams.TryRemove(id, out _);
            
            if (!this.controllers.TryAdd(id, controller))
            {
                /*
                 * Only a bug in the code could make this happen and since we're not even sure this bug is actually real
                 * theres is no reason to crash here, lets at least wait to see a crash report.
                 */
                Asserter.Fail("Source tried to add controller before removing old one, id: {0}", id);
            }

            // Events are attached before the check is queued, so changes in between also trigger
            // checks.
            controller.BufferingChanged += this.OnBufferingChanged;
            controller.StateChanged += this.OnStateChanged;
            
            this.dispatcherService.BeginDispatchOnUIThread(() => { this.EnqueueStateCheck(); });
        }

        public void UnregisterStream(Guid id)
        {
            if (!this.controllers.TryRemove(id, out var controller))
            {
                return;
            }

            Log.Debug("Stream removed {0}", id);

            controller.BufferingChanged -= this.OnBufferingChanged;
            controller.StateChanged -= this.OnStateChanged;

            // While controllers remain, state is rechecked; after the last one is removed, only a
            // pending resume is cancelled and SynchronizationState keeps its value.
            if (this.controllers.Any())
            {
                this.EnqueueStateCheck();
                return;
            }

            this.afterBufferCts?.Cancel();
            this.afterBufferCts?.Dispose();
            this.afterBufferCts = null;
        }

        public void SetPosition(DateTime? pos)
        {
            // Only controllers that are paused or running with a non-negative position are moved.
            this.SetPositionInternal(pos, this.controllers.Values.Where(IsActiveStream));
        }

        public DateTime? GetPosition(bool slowest)
        {
            var streamControllers = this.controllers.Values.Where(IsActiveStream);

            return slowest
                ? streamControllers.GetSlowestPosition()
                : streamControllers.GetFastestPosition();
        }

        private void SetPositionInternal(DateTime? pos, IEnumerable<IStreamController> streamControllers)
        {
            if (!pos.HasValue)
            {
                return;
            }

            // A null position returns early; a non-null one must be UTC.
            Parameter.Requires(pos.Value.Kind == DateTimeKind.Utc);

            // Controllers already within Tolerance are skipped: with Tolerance 200 ms, a stream
            // 150 ms from the target is not seeked.
            streamControllers
                .Where(c => !this.VerifyPosition(pos, c))
                .SetPosition(pos);
        }

        private static bool IsActiveStream(IStreamController controller)
        {
            // A null controller or a negative Position stays Unknown and so counts as inactive.
            var state = FilterGraphState.Unknown;

            if (
                controller != null
                && controller.Position >= TimeSpan.Zero)
            {
                state = controller.GraphState;
            }

            return state == FilterGraphState.Paused || state == FilterGraphState.Running;
        }

        private async Task AfterBufferingAsync(CancellationToken ct)
        {

            try
            {
                // Awaiting an empty UI dispatch lets already queued UI work run before the delay
                // starts.
                await this.dispatcherService.DispatchOnUIThreadAsync(() => { });
            
                ct.ThrowIfCancellationRequested();
                await Task.Delay(this.bufferPlayDelay, ct);

                lock (this.syncLock)
                {
                    // Rechecked under the lock because a check may have changed the state while
                    // the delay ran.
                    if (ct.IsCancellationRequested || this.SynchronizationState != StreamSynchronizationState.Buffering)
                    {
                        return;
                    }

                    this.SynchronizationState = StreamSynchronizationState.None;

                    if (!this.ShouldResumePlayback)
                    {
                        Log.Debug("The streams has stopped buffering, but is paused!");
                        return;
                    }

                    // Plays every registered controller, not only the active ones.
                    this.controllers.Values.Play();
                    Log.Debug("The streams has stopped buffering, Play!");
                }
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
        }

        private bool VerifyPosition(DateTime? pos, IStreamController controller)
        {
            // A controller with no UtcPosition yields null, counts as not verified and is
            // therefore seeked.
            var diff = pos - controller.UtcPosition;

            if (!diff.HasValue)
            {
                return false;
            }

            // The bound is inclusive; with the default zero Tolerance only an exact match skips
            // seeking.
            return Math.Abs(diff.Value.Ticks) <= this.Tolerance.Ticks;
        }

        private void EnqueueStateCheck(StreamSynchronizationState requestedStateChange = StreamSynchronizationState.None)
        {
            var firstRequest = false;
            
            lock (this.stateCheckRequests)
            {
                this.stateCheckRequests.Add(requestedStateChange);
                // Count equal to 1 means the queue was empty, so only this request starts a
                // runner. A request arriving after a runner cleared the queue starts another
                // runner, which waits on syncLock.
                firstRequest = this.stateCheckRequests.Count == 1;
            }

            if (!firstRequest) return;
            
            Task.Run(this.HandleState).CrashOnFaulted();
        }

        private void HandleState()
        {
            lock (this.syncLock)
            {
                List<StreamSynchronizationState> requests = default;

                lock (this.stateCheckRequests)
                {
                    // Snapshot then clear, so requests arriving during handling start the next
                    // run.
                    requests = [..this.stateCheckRequests];
                    this.stateCheckRequests.Clear();
                }
                
                if (!requests.Any())
                {
                    return;
                }
                
                Log.Debug("Handle synchronization state check, State before check {0}", this.SynchronizationState);

                try
                {
                    // Every check cancels a pending resume; the Buffering case creates a new one
                    // if buffering has ended.
                    this.afterBufferCts?.Cancel();
                    this.afterBufferCts?.Dispose();
                }
                catch (ObjectDisposedException)
                {
                    Log.Debug("Cancellation token afterBufferCts already disposed");
                }

                this.afterBufferCts = null;

                // An Adding request enters Adding only from another state, pausing everything and
                // aligning the active streams to the fastest active position.
                if (requests.Any(r => r == StreamSynchronizationState.Adding)
                    && this.SynchronizationState != StreamSynchronizationState.Adding)
                {
                    this.SynchronizationState = StreamSynchronizationState.Adding;
                    Log.Debug("Stream is being added, pausing the streams");
                    this.controllers.Values.Pause(true, true);
                    this.SetPosition(this.GetPosition(false));
                }

                switch (this.SynchronizationState)
                {
                    case StreamSynchronizationState.Buffering:
                        // Still buffering: stay in Buffering and wait for the next
                        // BufferingChanged event.
                        if (this.controllers.Values.GetIsBuffering())
                        {
                            return;
                        }

                        Log.Debug("The streams has stopped buffering");

                        this.afterBufferCts = new CancellationTokenSource();
                        var ct = this.afterBufferCts.Token;
                        // The resume runs on the thread pool; AfterBufferingAsync later sets the
                        // state to None.
                        Task.Run(() => this.AfterBufferingAsync(ct), ct).CrashOnFaulted();
                        break;

                    case StreamSynchronizationState.Adding:
                    case StreamSynchronizationState.None:
                        // Adding is held until every announced stream has registered or been
                        // cancelled.
                        if (this.SynchronizationState == StreamSynchronizationState.Adding && !this.startingStreams.IsEmpty)
                        {
                            return;
                        }

                        // Buffering wins over finishing Adding; Adding ends only after buffering
                        // has ended too.
                        if (this.controllers.Values.GetIsBuffering())
                        {
                            Log.Debug("The streams is buffering, pausing streams");
                            this.SynchronizationState = StreamSynchronizationState.Buffering;
                            this.controllers.Values.Pause(true, true);
                            this.SetPosition(this.GetPosition(false));
                        }
                        else if (this.SynchronizationState == StreamSynchronizationState.Adding)
                        {
                            this.SynchronizationState = StreamSynchronizationState.None;

                            if (!this.ShouldResumePlayback)
                            {
                                Log.Debug("The streams has been added, but is paused!");
                                return;
                            }

                            Log.Debug("Play the streams");
                            this.controllers.Values.Play();
                        }
                        else if (this.ShouldResumePlayback && !this.hasRetriedPlay)
                        {
                            this.hasRetriedPlay = true;

                            Log.Debug("Play the streams");
                            this.controllers.Values.Play();
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        private void OnStateChanged(object sender, GraphStateChangedEventArgs e)
        {
            // State and buffering events from any controller only enqueue a check; HandleState
            // reads the current values itself.
            this.EnqueueStateCheck();
        }

        private void OnBufferingChanged(object sender, BufferingChangedEventArgs e)
        {
            this.EnqueueStateCheck();
        }
    }
}
