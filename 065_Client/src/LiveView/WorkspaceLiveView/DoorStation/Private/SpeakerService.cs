/*
 * Tracks one-way audio transmissions to speaker devices, keyed by device id. StartSpeakingAsync
 * records a state, awaits the audio transmit service until it completes, fails or is canceled, and
 * raises SpeakStarted, SpeakFailed or SpeakFinished. StopSpeaking only cancels through the stored
 * token source; the entry is removed when the awaiting start call ends. The query methods read the
 * same dictionary. Navigation and workspace changes stop transmissions whose view frame is no
 * longer shown, or all of them outside the live view.
 */
namespace Client.LiveView.WorkspaceLiveView.DoorStation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using Client.Application.ViewNavigation;
    using Client.Application.Workspace;
    using Client.Views.AudioTransmit;
    using Client.LiveView.Views.Process;

    using WindowsClientApi.Common;

    [SingleInstance]
    internal class SpeakerService : ISpeakerService
    {
        private readonly IAudioTransmitService audioTransmitService;
        private readonly IViewFrameService viewFrameService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        /// <summary>
        /// Holds one entry per device from the start call until that call's transmission ends,
        /// covering both the connecting and the transmitting phases.
        /// </summary>
        private readonly IDictionary<IdDto, SpeakState> speakStates;

        /// <summary>
        /// The view navigation service is used only to subscribe and is not stored. Neither
        /// subscription is ever removed.
        /// </summary>
        public SpeakerService(
            IAudioTransmitService audioTransmitService,
            IViewNavigationService viewNavigationService,
            IViewFrameService viewFrameService,
            ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.audioTransmitService = audioTransmitService;
            this.viewFrameService = viewFrameService;
            this.selectedWorkspaceService = selectedWorkspaceService;

            this.speakStates = new Dictionary<IdDto, SpeakState>();

            viewNavigationService.ViewNavigated += this.OnViewNavigated;
            selectedWorkspaceService.SelectedWorkspaceChanged += this.OnSelectedWorkspaceChanged;
        }

        /// <summary>
        /// Raised from the started callback once the transmit service reports the transmission has
        /// begun.
        /// </summary>
        public event EventHandler<SpeakEventArgs> SpeakStarted;

        /// <summary>
        /// Raised for media and communication errors instead of SpeakFinished.
        /// </summary>
        public event EventHandler<SpeakEventArgs> SpeakFailed;

        /// <summary>
        /// Raised after normal completion and after cancellation, but not after a failure.
        /// </summary>
        public event EventHandler<SpeakEventArgs> SpeakFinished;

        /// <summary>
        /// The returned task completes only when the transmission ends. Exceptions other than the
        /// three caught ones propagate to the caller after the finally block has cleaned up. Each
        /// call owns its token source, which is disposed when the method ends.
        /// </summary>
        public async Task StartSpeakingAsync(IdDto speakerDeviceId, bool isIncomingCall, int? viewFrameId)
        {
            using (var audioTransmitCancellationTokenSource = new CancellationTokenSource())
            {
                try
                {
                    // The state starts as connecting, so GetSpeakDuration returns zero until the
                    // started callback runs.
                    var speakState = new SpeakState(audioTransmitCancellationTokenSource, isIncomingCall, viewFrameId);
                    // A second start for the same device overwrites the entry. The first call's
                    // finally block then leaves the newer state in place.
                    this.speakStates[speakerDeviceId] = speakState;

                    // Start time and connecting flag are updated before SpeakStarted is raised, so
                    // handlers that query the duration already see the transmitting state.
                    Action onStartedAction = () =>
                        {
                            speakState.IsConnecting = false;
                            speakState.StartTime = DateTime.Now;
                            this.RaiseEvent(this.SpeakStarted, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                        };

                    try
                    {
                        await this.audioTransmitService.TransmitAudioAsync(
                            speakerDeviceId,
                            onStartedAction,
                            audioTransmitCancellationTokenSource.Token);
                    }
                    catch (MediaException mediaException)
                    {
                        // Failure path: log, raise SpeakFailed and return early, skipping
                        // SpeakFinished; the finally block still removes the entry.
                        Log.Warn(mediaException);
                        this.RaiseEvent(this.SpeakFailed, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                        return;
                    }
                    catch (CommunicationException communicationException)
                    {
                        Log.Warn(communicationException);
                        this.RaiseEvent(this.SpeakFailed, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                        return;
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation, as requested by StopSpeaking, is a normal end and falls
                        // through to SpeakFinished.
                        Log.Trace("Audio transmit canceled.");
                    }

                    this.RaiseEvent(this.SpeakFinished, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                }
                finally
                {
                    SpeakState currentSpeakState;
                    // Each call creates its own token source, so reference equality identifies
                    // this call's own entry.
                    if (this.speakStates.TryGetValue(speakerDeviceId, out currentSpeakState)
                        && currentSpeakState.AudioTransmitCancellationTokenSource == audioTransmitCancellationTokenSource)
                    {
                        this.speakStates.Remove(speakerDeviceId);
                    }
                }
            }
        }

        /// <summary>
        /// Unknown devices are ignored. A second stop before the transmission ends only logs a
        /// warning. IsSpeaking stays true until StartSpeakingAsync removes the entry.
        /// </summary>
        public void StopSpeaking(IdDto speakerDeviceId)
        {
            if (!this.speakStates.ContainsKey(speakerDeviceId))
            {
                return;
            }

            var speakState = this.speakStates[speakerDeviceId];
            if (speakState.AudioTransmitCancellationTokenSource.IsCancellationRequested)
            {
                Log.Warn("Cancellation already requested.");
                return;
            }

            speakState.AudioTransmitCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// True while connecting as well as while transmitting.
        /// </summary>
        public bool IsSpeaking(IdDto speakerDeviceId)
        {
            return this.speakStates.ContainsKey(speakerDeviceId);
        }

        /// <summary>
        /// Entries started without a view frame never match, for example a null ViewFrameId
        /// compared with 5 gives false.
        /// </summary>
        public bool IsSpeaking(IdDto speakerDeviceId, int viewFrameId)
        {
            SpeakState speakState;
            if (this.speakStates.TryGetValue(speakerDeviceId, out speakState))
            {
                return speakState.ViewFrameId == viewFrameId;
            }

            return false;
        }

        public bool IsIncomingCall(IdDto speakerDeviceId)
        {
            if (!this.speakStates.ContainsKey(speakerDeviceId))
            {
                return false;
            }

            var speakState = this.speakStates[speakerDeviceId];
            return speakState.IsIncomingCall;
        }

        /// <summary>
        /// Returns zero for unknown devices and while connecting. Otherwise it returns wall-clock
        /// time elapsed since the started callback, for example 12 seconds after it ran.
        /// </summary>
        public TimeSpan GetSpeakDuration(IdDto speakerDeviceId)
        {
            if (!this.speakStates.ContainsKey(speakerDeviceId))
            {
                return TimeSpan.Zero;
            }

            var speakState = this.speakStates[speakerDeviceId];
            return speakState.IsConnecting ? TimeSpan.Zero : DateTime.Now - speakState.StartTime;
        }

        /// <summary>
        /// A transmission with no view frame id counts as not in view, so any navigation stops it.
        /// </summary>
        private void OnViewNavigated(object sender, ViewNavigatedEventArgs viewNavigatedEventArgs)
        {
            foreach (var speakState in this.speakStates.Evaluate())
            {
                var isViewFrameInView = speakState.Value.ViewFrameId.HasValue && this.viewFrameService.IsViewFrameInView(
                    speakState.Value.ViewFrameId.Value,
                    viewNavigatedEventArgs.LayoutItem);

                if (!isViewFrameInView)
                {
                    var speakerDeviceId = speakState.Key;
                    Log.Info(
                        "Navigated away from camera. Stop Speaking to {0}.",
                        speakerDeviceId);
                    this.StopSpeaking(speakerDeviceId);
                }
            }
        }

        /// <summary>
        /// Any workspace other than the live view stops every transmission, whatever its view
        /// frame.
        /// </summary>
        private void OnSelectedWorkspaceChanged(object sender, WorkspaceChangedEventArgs workspaceChangedEventArgs)
        {
            if (this.selectedWorkspaceService.SelectedWorkspaceByIdentifier != WorkspaceIdentifier.LiveView)
            {
                foreach (var speakerDeviceId in this.speakStates.Keys.Evaluate())
                {
                    Log.Info(
                        "Navigated away from camera. Stop Speaking to {0}.",
                        speakerDeviceId);
                    this.StopSpeaking(speakerDeviceId);
                }
            }
        }

        /// <summary>
        /// The delegate is passed in by value, so the null check and the call use the same handler
        /// list; with no subscribers nothing happens.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Per-device record of one transmission. Only the connecting flag and start time change
        /// after creation, both set by the started callback.
        /// </summary>
        private class SpeakState
        {
            public SpeakState(
                CancellationTokenSource audioTransmitCancellationTokenSource,
                bool isIncomingCall,
                int? viewFrameId)
            {
                this.AudioTransmitCancellationTokenSource = audioTransmitCancellationTokenSource;
                this.IsIncomingCall = isIncomingCall;
                this.ViewFrameId = viewFrameId;
                this.IsConnecting = true;
            }

            public CancellationTokenSource AudioTransmitCancellationTokenSource { get; private set; }

            public bool IsIncomingCall { get; private set; }

            public int? ViewFrameId { get; private set; }

            public DateTime StartTime { get; set; }

            public bool IsConnecting { get; set; }
        }
    }
}
