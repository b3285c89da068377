/*
 * Runs and tracks outgoing speech sessions to speaker devices, keyed by device id.
 * StartSpeakingAsync records a SpeakState and awaits the audio transmit service until the
 * transmission ends. It raises SpeakStarted from the started callback, then SpeakFinished or
 * SpeakFailed. StopSpeaking cancels a running session through its token source. The IsSpeaking,
 * IsIncomingCall and GetSpeakDuration queries read the same dictionary.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Views.AudioTransmit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation.Private
{
    [SingleInstance]
    internal class SpeakerService : ISpeakerService
    {
        private readonly IAudioTransmitService audioTransmitService;
        /// <summary>
        /// An entry leaves either through StopSpeaking or through the finally block of the
        /// StartSpeakingAsync call that created it.
        /// </summary>
        private readonly IDictionary<IdDto, SpeakState> speakStates;

        public SpeakerService(IAudioTransmitService audioTransmitService)
        {
            this.audioTransmitService = audioTransmitService;
            speakStates = new Dictionary<IdDto, SpeakState>();
        }

        public event EventHandler<SpeakEventArgs> SpeakStarted;
        public event EventHandler<SpeakEventArgs> SpeakFailed;
        public event EventHandler<SpeakEventArgs> SpeakFinished;

        public async Task StartSpeakingAsync(IdDto cameraId, IdDto speakerDeviceId, bool isIncomingCall, int? viewFrameId)
        {
            // With a null device, nothing starts and no event is raised.
            if (speakerDeviceId == null)
            {
                return;
            }

            // The using declaration disposes the token source only after the finally block below
            // has removed this call's state, if that state is still current.
            using var audioTransmitCancellationTokenSource = new CancellationTokenSource();
            var speakState = new SpeakState(audioTransmitCancellationTokenSource, isIncomingCall, viewFrameId);
            // The indexer overwrites any state already held for this device; the older call's
            // finally block then leaves the newer state in place.
            speakStates[speakerDeviceId] = speakState;

            try
            {
                // An action to perform when the audio has started successfully.
                var startedAction = new Action(
                    () =>
                    {
                        // IsConnecting turns false and the clock starts only when the transmit
                        // service reports that audio has started, so until then GetSpeakDuration
                        // returns zero.
                        speakState.IsConnecting = false;
                        speakState.StartTime = DateTime.Now;
                        SpeakStarted?.Invoke(this, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                    });

                try
                {
                    // StopSpeaking cancels this token, which ends the transmission through the
                    // OperationCanceledException path below.
                    await audioTransmitService.TransmitAudioAsync(cameraId, startedAction, audioTransmitCancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    // stopping due to cancellation.
                    Log.Trace("Audio transmit canceled.");
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn(e);
                    // A failure raises SpeakFailed and returns early, so SpeakFinished is skipped;
                    // a cancellation falls through and raises SpeakFinished.
                    SpeakFailed?.Invoke(this, new SpeakEventArgs(speakerDeviceId, viewFrameId));
                    return;
                }

                SpeakFinished?.Invoke(this, new SpeakEventArgs(speakerDeviceId, viewFrameId));
            }
            finally
            {
                // Runs on every exit path, so IsSpeaking turns false however the session ends,
                // unless a newer call for the device has replaced this state.
                if (speakStates.TryGetValue(speakerDeviceId, out var currentSpeakState) && currentSpeakState == speakState)
                {
                    speakStates.Remove(speakerDeviceId);
                }
            }
        }

        public void StopSpeaking(IdDto speakerDeviceId)
        {
            if (speakerDeviceId == null || !speakStates.TryGetValue(speakerDeviceId, out var speakState))
            {
                return;
            }

            if (speakState.AudioTransmitCancellationTokenSource.IsCancellationRequested)
            {
                // Prevent cancellation exception when not ongoing any speak.
                Log.Warn("Cancellation already requested.");
                return;
            }

            // The entry is removed at once, so IsSpeaking turns false before the transmit task
            // unwinds; the finally block in StartSpeakingAsync then finds no matching entry.
            speakState.AudioTransmitCancellationTokenSource.Cancel();
            speakStates.Remove(speakerDeviceId);
        }

        public bool IsSpeaking()
        {
            // True while any device has a connecting or running session.
            return speakStates.Any();
        }

        public bool IsSpeaking(IdDto speakerDeviceId)
        {
            return speakerDeviceId != null && speakStates.ContainsKey(speakerDeviceId);
        }

        public bool IsSpeaking(IdDto speakerDeviceId, int viewFrameId)
        {
            // A state started with a null viewFrameId never matches, because the nullable value is
            // compared with a plain int.
            return speakerDeviceId != null &&
                   speakStates.TryGetValue(speakerDeviceId, out var speakState) &&
                   speakState.ViewFrameId == viewFrameId;
        }

        public bool IsIncomingCall(IdDto speakerDeviceId)
        {
            if (speakerDeviceId == null || !speakStates.TryGetValue(speakerDeviceId, out var speakState))
            {
                return false;
            }

            return speakState.IsIncomingCall;
        }

        public TimeSpan GetSpeakDuration(IdDto speakerDeviceId)
        {
            if (speakerDeviceId == null || !speakStates.TryGetValue(speakerDeviceId, out var speakState))
            {
                return TimeSpan.Zero;
            }

            // Do not show seconds if not yet started.
            if (speakState.IsConnecting)
            {
                return TimeSpan.Zero;
            }

            // Time passed -Start-Time
            return DateTime.Now - speakState.StartTime;
        }

        /// <summary>
        /// Per-session state: StartTime and IsConnecting are updated by the started callback, and
        /// the other values are fixed when the state is created.
        /// </summary>
        private class SpeakState
        {
            public SpeakState(CancellationTokenSource audioTransmitCancellationTokenSource, bool isIncomingCall, int? viewFrameId)
            {
                AudioTransmitCancellationTokenSource = audioTransmitCancellationTokenSource;
                IsIncomingCall = isIncomingCall;
                ViewFrameId = viewFrameId;
                IsConnecting = true;
            }

            public CancellationTokenSource AudioTransmitCancellationTokenSource { get; private set; }
            public bool IsIncomingCall { get; private set; }
            public int? ViewFrameId { get; private set; }
            public DateTime StartTime { get; set; }
            public bool IsConnecting { get; set; }
        }
    }
}
