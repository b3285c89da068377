/*
 * View model behind a speaker control that sends microphone audio to a camera's speaker device and
 * answers, ends or declines door station calls. OnLoaded creates the elapsed-time timer,
 * subscribes to speaker, door station, hotkey and settings events, and reads the current speak
 * state. OnUnloaded undoes all of that and stops an ongoing session. Starting sets IsSpeaking
 * right away and then asks the speaker service. The service's started, finished and failed events,
 * filtered to this device and view frame, run the timer and EndSpeaking. A push-to-talk release
 * stops only after a delay, and a new press within that delay cancels the stop.
 */
using Client.Common.AuditLogging;
using System;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

using WindowsClientApi.Common;

using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Views.AudioTransmit;
using Client.Views.Cameras.DoorStation;
using Client.Views.Settings;

using Timer = System.Timers.Timer;

// ReSharper disable ParameterHidesMember
namespace Client.Common.UI.Controls.Speaker.Private
{
    public class SpeakerControlViewModel : ViewModelBase, ISpeakerControlViewModel
    {
        /// <summary>
        /// The colon is escaped so it prints as a literal. For example, 75 seconds shows as
        /// "01:15". Only the minutes component is used, so 65 minutes shows as "05:00".
        /// </summary>
        private const string ElapsedTimeFormat = @"mm\:ss";
        /// <summary>
        /// The elapsed-time label is refreshed four times per second.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);

        private readonly ISpeakerService speakerService;
        private readonly IDoorStationNotificationService doorStationNotificationService;
        private readonly IMicrophoneService microphoneService;
        private readonly IViewService viewService;
        private readonly ILiveViewAuditLog liveViewAuditLog;
        private readonly ISpeakerHotkeyService speakerHotkeyService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly IHotkeyService hotkeyService;

        /// <summary>
        /// Created in OnLoaded and released in DisposeTimer. System.Timers.Timer raises Elapsed on
        /// a thread-pool thread.
        /// </summary>
        private Timer updateElapsedTimeTimer;
        private IdDto speakerDeviceId;
        private bool isDoorStation;
        /// <summary>
        /// Mute state saved when a door station call is answered. EndSpeaking puts it back.
        /// </summary>
        private bool wasMutedBeforeDoorStationCall;
        /// <summary>
        /// Mute state saved when push-to-talk starts. It is restored by the delayed release task
        /// and again by EndSpeaking.
        /// </summary>
        private bool wasAudioMuted;
        /// <summary>
        /// Cancels the pending delayed push-to-talk stop. It is null when no stop is pending.
        /// </summary>
        private CancellationTokenSource cts;

        public SpeakerControlViewModel(ISpeakerService speakerService, IDoorStationNotificationService doorStationNotificationService, IMicrophoneService microphoneService, IViewService viewService, ILiveViewAuditLog liveViewAuditLog, ISpeakerHotkeyService speakerHotkeyService, ILiveViewUserSettings liveViewUserSettings, IHotkeyService hotkeyService)
        {
            this.speakerService = speakerService;
            this.doorStationNotificationService = doorStationNotificationService;
            this.viewService = viewService;
            this.liveViewAuditLog = liveViewAuditLog;
            this.speakerHotkeyService = speakerHotkeyService;
            this.microphoneService = microphoneService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.hotkeyService = hotkeyService;

            // Speak, start and stop can run only while the camera streams. Decline has no such
            // condition.
            SpeakCommand = new RelayCommand(SpeakOrStopSpeaking, () => IsCameraStreaming);
            StartSpeakCommand = new RelayCommand(() => StartSpeakingAsync().FailOnFaulted(), () => IsCameraStreaming);
            StopSpeakCommand = new RelayCommand(StopSpeaking, () => IsCameraStreaming);
            DeclineCommand = new RelayCommand(DeclineIncomingCall);
        }

        public ICommand SpeakCommand { get; }
        public ICommand StartSpeakCommand { get; }
        public ICommand StopSpeakCommand { get; }
        public ICommand DeclineCommand { get; }

        public bool IsSelectedAndActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSpeakerControlVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool UsePushToTalk
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsIncomingCall
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsSpeaking
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                // Refreshes every binding, so derived properties that read IsSpeaking, such as
                // ShouldShowVolumeControl, update too.
                NotifyAllPropertiesChanged();
            }
        }

        public string ElapsedTimeString
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsAudioMuted
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsCameraStreaming
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Asks WPF to query command availability again, because the commands' CanExecute
                // predicates read this property.
                CommandManager.InvalidateRequerySuggested();

                // If this camera's door station call was already accepted, speaking resumes as
                // soon as the stream starts. SpeakCommand goes through SpeakOrStopSpeaking, which
                // starts speaking because IsSpeaking is false.
                if (value && !IsSpeaking && doorStationNotificationService.IsCallAccepted(CameraId))
                {
                    SpeakCommand.Execute(null);
                }
            }
        }

        public IdDto CameraId { get; set; }

        public int? ViewFrameId { get; set; }

        public IdDto SpeakerDeviceId
        {
            get => speakerDeviceId;
            set
            {
                if (speakerDeviceId == value)
                {
                    return;
                }

                // EndSpeaking runs first so the local state and mute are reset. StopSpeaking then
                // goes to the old device, because the field still holds it until the assignment
                // below.
                if (IsSpeaking)
                {
                    EndSpeaking();
                    speakerService.StopSpeaking(speakerDeviceId);
                }

                speakerDeviceId = value;
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// A speaker device is required. For a door station, the user setting that enables door
        /// station audio is also required.
        /// </summary>
        public bool IsSpeakVisible => SpeakerDeviceId != null && (!IsDoorStation || liveViewUserSettings.EnableAudioForDoorStation);

        public bool IsDoorStation
        {
            get => isDoorStation;
            set
            {
                isDoorStation = value;
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The volume control stays visible during a session even when door station audio is
        /// disabled.
        /// </summary>
        public bool ShouldShowVolumeControl => IsSpeaking || !IsDoorStation || liveViewUserSettings.EnableAudioForDoorStation;

        public override void OnLoaded()
        {
            // Releases any earlier timer, so a second load does not leave a timer running.
            DisposeTimer();
            updateElapsedTimeTimer = new Timer { Interval = PollInterval.TotalMilliseconds };
            updateElapsedTimeTimer.Elapsed += OnUpdateElapsedTimeTimer;

            speakerService.SpeakStarted += SpeakStarted;
            speakerService.SpeakFinished += SpeakFinished;
            speakerService.SpeakFailed += SpeakFailed;

            doorStationNotificationService.Calling += DoorStationCalling;
            doorStationNotificationService.Active += DoorStationActive;
            doorStationNotificationService.Idle += DoorStationIdleOrCanceled;
            doorStationNotificationService.Canceled += DoorStationIdleOrCanceled;

            speakerHotkeyService.AnswerCallRequested += OnAnswerCallRequested;
            speakerHotkeyService.IgnoreCallRequested += OnDeclineCallRequested;
            speakerHotkeyService.EndCallsRequested += OnEndCallsRequested;
            hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            hotkeyService.HotkeyReleased += OnHotkeyReleased;

            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;

            // Runs after the subscriptions are made, then syncs with a session or call that is
            // already in progress.
            InitializeSpeakState();
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            DisposeTimer();

            speakerService.SpeakStarted -= SpeakStarted;
            speakerService.SpeakFinished -= SpeakFinished;
            speakerService.SpeakFailed -= SpeakFailed;

            doorStationNotificationService.Calling -= DoorStationCalling;
            doorStationNotificationService.Active -= DoorStationActive;
            doorStationNotificationService.Idle -= DoorStationIdleOrCanceled;
            doorStationNotificationService.Canceled -= DoorStationIdleOrCanceled;

            speakerHotkeyService.AnswerCallRequested -= OnAnswerCallRequested;
            speakerHotkeyService.IgnoreCallRequested -= OnDeclineCallRequested;
            speakerHotkeyService.EndCallsRequested -= OnEndCallsRequested;
            hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            hotkeyService.HotkeyReleased -= OnHotkeyReleased;

            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;

            // Handlers are detached at this point, so no SpeakFinished will arrive. EndSpeaking is
            // therefore called here. It must come after StopSpeaking, because StopSpeaking returns
            // early once IsSpeaking is false.
            if (IsSpeaking)
            {
                Log.Info("Navigated away from camera. Stop Speaking to {0}.", speakerDeviceId);
                StopSpeaking();
                EndSpeaking();
            }

            base.OnUnloaded();
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ILiveViewUserSettings.EnableAudioForDoorStation))
            {
                return;
            }

            // Turning door station audio off mutes a door station view. Turning it on leaves the
            // mute unchanged.
            if (IsDoorStation && !liveViewUserSettings.EnableAudioForDoorStation)
            {
                IsAudioMuted = true;
            }

            NotifyAllPropertiesChanged();
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys act only on the selected, active view. This keeps other open views from
            // reacting to the same key.
            if (!IsSelectedAndActive)
            {
                return;
            }

            if (e.Name == HotkeyName.PushToTalk)
            {
                // The push-to-talk key works only in push-to-talk mode and not during an incoming
                // call.
                var isSpeakAllowed = UsePushToTalk && (!IsDoorStation || liveViewUserSettings.EnableAudioForDoorStation);
                if (IsCameraStreaming && isSpeakAllowed && !IsIncomingCall)
                {
                    StartSpeakingAsync().FailOnFaulted();
                }
            }
            else if (e.Name == HotkeyName.StartOrStopSpeaking)
            {
                // The toggle key works in toggle mode. During an incoming call it also works in
                // push-to-talk mode or with door station audio disabled, where it answers or ends
                // the call.
                var isSpeakAllowed = !UsePushToTalk && (!IsDoorStation || liveViewUserSettings.EnableAudioForDoorStation);
                if (IsCameraStreaming && (isSpeakAllowed || IsIncomingCall))
                {
                    SpeakOrStopSpeaking();
                }
            }
        }

        private void OnHotkeyReleased(object sender, HotkeyEventArgs e)
        {
            if (e.Name != HotkeyName.PushToTalk)
            {
                return;
            }

            // The release only schedules the stop. StopSpeaking applies the configured release
            // delay.
            if (IsCameraStreaming && UsePushToTalk && !IsIncomingCall)
            {
                StopSpeaking();
            }
        }

        private void DisposeTimer()
        {
            if (updateElapsedTimeTimer != null)
            {
                updateElapsedTimeTimer.Elapsed -= OnUpdateElapsedTimeTimer;
                updateElapsedTimeTimer.Stop();
                updateElapsedTimeTimer.Dispose();
                updateElapsedTimeTimer = null;
            }
        }

        private void SpeakOrStopSpeaking()
        {
            if (!IsSpeaking)
            {
                StartSpeakingAsync().FailOnFaulted();
            }
            else
            {
                StopSpeaking();
            }
        }

        private void DeclineIncomingCall()
        {
            Log.Info("ControlEvent - Decline Incoming Call from {0}", CameraId);
            // The decline is written to the audit log before the request to ignore the call is
            // sent. The out value from TryGetCallId is passed on whatever the method returned.
            liveViewAuditLog.CallDecline(CameraId);
            doorStationNotificationService.TryGetCallId(CameraId, out string callId);
            doorStationNotificationService.IgnoreIncomingCall(CameraId, callId);
        }

        private async Task StartSpeakingAsync()
        {
            // Guards are checked in order: no device, no microphone, already speaking here, then
            // the device already busy elsewhere in the speaker service.
            if (speakerDeviceId == null)
            {
                return;
            }

            if (!microphoneService.IsMicrophoneAvailable())
            {
                ShowNoMicrophoneAvailableMessage();
                return;
            }

            // If IsSpeaking is still true, a push-to-talk release may be waiting out its delay.
            // Cancelling it keeps the current session instead of starting a new one.
            if (IsSpeaking)
            {
                InterruptSpeakDeactivation();
                return;
            }

            if (speakerService.IsSpeaking(speakerDeviceId))
            {
                ShowTransmitAudioFailedMessage();
                return;
            }

            // The flag is set before the service call, so the UI switches at once. SpeakFailed or
            // SpeakFinished resets it.
            IsSpeaking = true;
            var elapsedTime = TimeSpan.Zero;
            ElapsedTimeString = elapsedTime.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);

            if (IsDoorStation)
            {
                Log.Info("ControlEvent - Answer Call from {0}", CameraId);
                liveViewAuditLog.CallAnswer(CameraId);
                // Unmuting lets the user hear the caller during the call.
                wasMutedBeforeDoorStationCall = IsAudioMuted;
                IsAudioMuted = false;
            }
            else
            {
                Log.Info("ControlEvent - Start Speaking to {0}", SpeakerDeviceId);
                liveViewAuditLog.SpeakStarted(CameraId);
            }
            // Suppose a door station view starts muted and push-to-talk is used outside a call.
            // The door station branch saves true and unmutes; this branch then saves false and
            // mutes. At the end, EndSpeaking restores false and then true, so the door station
            // value wins.
            if (UsePushToTalk && !IsIncomingCall)
            {
                wasAudioMuted = IsAudioMuted;
                IsAudioMuted = true;
            }

            // IsIncomingCall tells the service whether this session answers a call.
            await speakerService.StartSpeakingAsync(CameraId, SpeakerDeviceId, IsIncomingCall, ViewFrameId);
        }

        private void InterruptSpeakDeactivation()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        /// <summary>
        /// The timer starts only when the service confirms the start. Start events for the same
        /// device in another view frame are ignored.
        /// </summary>
        private void SpeakStarted(object sender, SpeakEventArgs speakEventArgs)
        {
            if (IsSameSpeakerAndView(speakEventArgs))
            {
                StartTimer();
            }
        }

        private void SpeakFinished(object sender, SpeakEventArgs speakEventArgs)
        {
            if (IsSameSpeakerAndView(speakEventArgs))
            {
                EndSpeaking();
            }
        }

        private void SpeakFailed(object sender, SpeakEventArgs speakEventArgs)
        {
            if (IsSameSpeakerAndView(speakEventArgs))
            {
                EndSpeaking();
                ShowTransmitAudioFailedMessage();
            }
        }

        private void EndSpeaking()
        {
            // The door station restore runs after the push-to-talk restore, so it overrides it
            // when both apply. IsIncomingCall is cleared because the call, if any, has ended.
            StopTimer();
            // Restores the push-to-talk mute, also when the session ends before the key is released.
            if (UsePushToTalk && !IsIncomingCall)
            {
                IsAudioMuted = wasAudioMuted;
            }

            if (IsDoorStation)
            {
                IsAudioMuted = wasMutedBeforeDoorStationCall;
            }

            IsSpeaking = false;
            IsIncomingCall = false;
        }

        /// <summary>
        /// Stops the speaking.
        /// </summary>
        private void StopSpeaking()
        {
            // Nothing happens without an active session. This also makes repeated calls from
            // several events harmless.
            if (!IsSpeaking || SpeakerDeviceId == null)
            {
                return;
            }

            if (IsIncomingCall)
            {
                Log.Info("ControlEvent - End Call from {0}", CameraId);
                liveViewAuditLog.CallEnd(CameraId);
            }
            else
            {
                Log.Info("ControlEvent - Stop Speaking to {0}", SpeakerDeviceId);
                liveViewAuditLog.SpeakStopped(CameraId);
            }

            // A push-to-talk stop is delayed by the configured release delay. A new press within
            // that time cancels it through InterruptSpeakDeactivation or by replacing the source
            // here.
            if (UsePushToTalk && !IsIncomingCall)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                var token = cts.Token;
                // Cancelling the token ends the delay before the unmute and stop lines run.
                // SpeakerDeviceId is read when the delay ends, not when the stop was requested.
                Task.Run(async () =>
                {
                    // The delay uses the token captured when the task was queued.
                    await Task.Delay(liveViewUserSettings.PushToTalkReleaseDelayInMilliseconds, token);
                    // Restores the mute state before the stop. EndSpeaking sets it again when
                    // SpeakFinished arrives.
                    IsAudioMuted = wasAudioMuted;
                    speakerService.StopSpeaking(SpeakerDeviceId);
                }, token).FailOnFaulted();
            }
            else
            {
                speakerService.StopSpeaking(SpeakerDeviceId);
            }
        }

        private void StartTimer()
        {
            // Shows "00:00" until the first tick.
            var elapsedTime = TimeSpan.Zero;
            ElapsedTimeString = elapsedTime.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);
            updateElapsedTimeTimer?.Start();
        }

        private void StopTimer()
        {
            updateElapsedTimeTimer?.Stop();
        }

        private void OnUpdateElapsedTimeTimer(object sender, ElapsedEventArgs e)
        {
            SetElapsedTimeString();
        }

        private void SetElapsedTimeString()
        {
            // The duration comes from the speaker service, not from a local counter, so it stays
            // correct after the view is reloaded during a session.
            var currentSpeakDuration = speakerService.GetSpeakDuration(SpeakerDeviceId);
            ElapsedTimeString = currentSpeakDuration.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);
        }

        private void DoorStationCalling(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            // A new call from this door station stops any outgoing speaking and switches the
            // control to answer mode.
            if (doorStationEventArgs.CameraId == CameraId)
            {
                Log.Info("Door station {0} calling.", CameraId);
                if (IsSpeaking)
                {
                    StopSpeaking();
                }

                IsIncomingCall = true;
            }
        }

        private void DoorStationActive(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            // While this client is speaking, the Active event is left alone and does not clear its
            // call state.
            if (doorStationEventArgs.CameraId == CameraId && !IsSpeaking)
            {
                Log.Info("Another client has answered the call from door station {0}.", CameraId);
                IsIncomingCall = false;
            }
        }

        private void DoorStationIdleOrCanceled(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            if (doorStationEventArgs.CameraId == CameraId)
            {
                Log.Info("Door station {0} is idle.", CameraId);
                // Idle and canceled are handled the same way: any session is stopped and the
                // incoming call flag is cleared.
                if (IsSpeaking)
                {
                    StopSpeaking();
                }

                IsIncomingCall = false;
            }
        }

        private void InitializeSpeakState()
        {
            // If a session is already in progress, for example after navigating back to the view,
            // the control picks it up with the current duration. Otherwise it shows the answer
            // state when the door station is ringing.
            if (SpeakerDeviceId != null && speakerService.IsSpeaking(SpeakerDeviceId))
            {
                IsSpeaking = true;
                IsIncomingCall = speakerService.IsIncomingCall(SpeakerDeviceId);
                SetElapsedTimeString();
                StartTimer();
            }
            else if (IsDoorStation && doorStationNotificationService.IsDoorStationCalling(CameraId)) // Also check if door station is calling, to show icon for answer
            {
                Log.Info("Door station {0} calling.", CameraId);
                IsSpeaking = false;
                IsIncomingCall = true;
            }
            else
            {
                IsSpeaking = false;

                IsIncomingCall = false;
            }

            // With door station audio disabled, an idle door station view starts muted.
            if (IsDoorStation && !IsSpeaking && !liveViewUserSettings.EnableAudioForDoorStation)
            {
                IsAudioMuted = true;
            }
        }

        private bool IsSameSpeakerAndView(SpeakEventArgs speakEventArgs)
        {
            // Both the device and the view frame must match. The same speaker can appear in
            // several view frames, and only the one that started the session reacts.
            return speakEventArgs.SpeakerDeviceId == speakerDeviceId
                   && speakEventArgs.ViewFrameId == ViewFrameId;
        }

        private void ShowTransmitAudioFailedMessage()
        {
            viewService.ShowMessageBox(
                this,
                Properties.Resources.Speaker_TransmitAudioFailed,
                Properties.Resources.Speaker_TransmitAudioFailed_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        private void ShowNoMicrophoneAvailableMessage()
        {
            viewService.ShowMessageBox(
                this,
                Properties.Resources.Speaker_NoMicrophoneAvailable,
                Properties.Resources.Speaker_NoMicrophoneAvailable_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        private void OnDeclineCallRequested(object sender, DoorStationEventArgs e)
        {
            // Only the call for this view's camera is declined.
            if (e.CameraId == CameraId)
            {
                DeclineIncomingCall();
            }
        }

        private void OnAnswerCallRequested(object sender, DoorStationEventArgs e)
        {
            // Answering is ignored when a session is already running, so the hotkey cannot cancel
            // a pending push-to-talk stop.
            if (e.CameraId == CameraId && !IsSpeaking)
            {
                StartSpeakingAsync().FailOnFaulted();
            }
        }

        private void OnEndCallsRequested(object sender, EventArgs e)
        {
            // Ends any session in this view, whether it is a call or plain speaking.
            if (IsSpeaking)
            {
                StopSpeaking();
            }
        }
    }
}
