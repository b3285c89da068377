/*
 * Drives the audio controls of one camera view: speaking through the camera's speaker, either as a
 * toggle or push-to-talk, handling incoming door station calls (answer, ignore, decline), muting
 * live or recorded audio, and listening exclusively to one view. The shared speaker service, the
 * door station and hotkey services, and the exclusive-listening service report through events.
 * OnLoaded subscribes to them and rebuilds state from the services, and OnUnloaded detaches and
 * ends any session. A session starts in StartSpeakingAsync, which sets IsSpeaking and asks the
 * speaker service to start. SpeakStarted starts the elapsed timer, and SpeakFinished or
 * SpeakFailed clear the session through EndSpeaking. CameraViewFrame must be set before OnLoaded,
 * because loading dereferences it and hooks its camera.
 */
using Client.Common.AuditLogging;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.Telemetering;
using Client.Properties;
using Client.Views.AudioTransmit;
using Client.Views.Cameras;
using Client.Views.Cameras.DoorStation;
using Client.Views.Data;
using Client.Views.Settings;
using Telvonex.UI.Telemetry;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.DoorStation;
using Timer = System.Timers.Timer;

namespace Client.Common.UI.Controls.Audio.Private
{
    /// <summary>
    /// All state is per instance and tied to the bound CameraViewFrame. Events from the shared
    /// services are filtered by camera id, or by speaker and view frame id, so only the matching
    /// view reacts.
    /// </summary>
    public class AudioControlViewModel : ViewModelBase, IAudioControlViewModel, Client.Common.UI.Controls.CameraViewButtons.ICameraViewButtonControlViewModel
    {
        /// <summary>
        /// The colon is escaped because custom TimeSpan formats treat it as a literal only when
        /// escaped. "mm" is the minutes component (0 to 59), so 75 seconds shows as "01:15" and
        /// 1:02:03 shows as "02:03".
        /// </summary>
        private const string ElapsedTimeFormat = @"mm\:ss";

        /// <summary>
        /// The elapsed label is refreshed four times a second while a session runs.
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
        private readonly IExclusivelyListeningNotificationService exclusivelyListeningNotificationService;
        private readonly ICallFacade callFacade;

        /// <summary>
        /// Created stopped in OnLoaded and disposed in OnLoaded and OnUnloaded. With no
        /// synchronizing object, System.Timers.Timer raises Elapsed on a thread-pool thread, so
        /// ElapsedTimeString is written off the UI thread.
        /// </summary>
        private Timer updateElapsedTimeTimer;

        private IdDto speakerDeviceId;
        private bool isDoorStation;
        /// <summary>
        /// Set when the door station rings or when state is rebuilt on load. Ignore and terminate
        /// requests pass it back, and nothing here clears it when a call ends.
        /// </summary>
        private string callId;
        /// <summary>
        /// Owns the pending delayed stop of a push-to-talk session. StopSpeaking replaces it, and
        /// InterruptSpeakDeactivation cancels it when the key is pressed again within the release
        /// delay.
        /// </summary>
        private CancellationTokenSource cts;

        public AudioControlViewModel(
            ICameraStreamModule viewModule,
            ISpeakerService speakerService,
            IDoorStationNotificationService doorStationNotificationService,
            IMicrophoneService microphoneService,
            IViewService viewService,
            ILiveViewAuditLog liveViewAuditLog,
            ISpeakerHotkeyService speakerHotkeyService,
            ILiveViewUserSettings liveViewUserSettings,
            IHotkeyService hotkeyService,
            IExclusivelyListeningNotificationService exclusivelyListeningNotificationService,
            ICallFacade callFacade)
        {
            this.speakerService = speakerService;
            this.doorStationNotificationService = doorStationNotificationService;
            this.viewService = viewService;
            this.liveViewAuditLog = liveViewAuditLog;
            this.speakerHotkeyService = speakerHotkeyService;
            this.microphoneService = microphoneService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.hotkeyService = hotkeyService;
            this.exclusivelyListeningNotificationService = exclusivelyListeningNotificationService;
            this.callFacade = callFacade;
            this.CameraViewModule = viewModule;
            // The CanExecute predicates read IsCameraStreaming, and its setter calls
            // CommandManager.InvalidateRequerySuggested so WPF re-evaluates them when streaming
            // changes.
            this.SpeakCommand = new RelayCommand(this.SpeakOrStopSpeaking, () => this.IsCameraStreaming);
            // The async start runs fire-and-forget from the synchronous command delegate, and the
            // command does not wait for it.
            this.StartSpeakCommand = new RelayCommand(() => this.StartSpeakingAsync().FailOnFaulted(), () => this.IsCameraStreaming);
            this.StopSpeakCommand = new RelayCommand(this.StopSpeaking, () => this.IsCameraStreaming);
            this.DeclineCommand = new RelayCommand(() => this.TerminateIncomingCallAsync().FailOnFaulted());
            this.IgnoreCommand = new RelayCommand(this.IgnoreIncomingCall);
            // Enabled only while the volume control is shown. That flag is computed, so it changes
            // only when NotifyAllPropertiesChanged runs.
            this.ToggleListenExclusivelyToThisViewCommand = new RelayCommand(this.ToggleListenExclusivelyToThisView, () => this.ShouldShowVolumeControl);
            // In live view this flips the live mute, and in playback it flips the separate
            // recording mute. CameraViewFrame must be non-null when the command runs.
            this.ToggleMuteCommand = new RelayCommand(() =>
            {
                if (this.IsLiveSource)
                {
                    this.CameraViewFrame.IsMuted = !this.CameraViewFrame.IsMuted;
                }
                else
                {
                    this.CameraViewFrame.RecordingIsMuted = !this.CameraViewFrame.RecordingIsMuted;
                }
            });
        }

        public ICommand ToggleListenExclusivelyToThisViewCommand { get; }

        public ICommand ToggleMuteCommand { get; }

        public ICommand SpeakCommand { get; }

        public ICommand StartSpeakCommand { get; }

        public ICommand StopSpeakCommand { get; }

        public ICommand DeclineCommand { get; }

        public ICommand IgnoreCommand { get; }

        public ICameraStreamModule CameraViewModule
        {
            get => this.Get<ICameraStreamModule>();
            set => this.Set(value);
        }

        /// <summary>
        /// A non-null camera derives CameraId, the door station flag and the view frame id, then
        /// runs UpdateSpeaker. A null frame or camera clears them, and clearing SpeakerDeviceId
        /// ends a running session through its setter. Camera change handlers are attached only in
        /// OnLoaded, so replacing the frame later does not re-hook them.
        /// </summary>
        public CameraViewFrame CameraViewFrame
        {
            get => this.Get<CameraViewFrame>();
            set
            {
                this.Set(value);
                if (value?.Camera != null)
                {
                    // This server-plus-camera id is the key that door station and hotkey events
                    // are compared against.
                    this.CameraId = new IdDto((Guid)value.Camera.ServerId, value.Camera.Id.Value);
                    IsDoorStation = value.Camera.IsDoorStation;
                    ViewFrameId = value.Id;
                    this.UpdateSpeaker();
                }
                else
                {
                    CameraId = null;
                    IsDoorStation = false;
                    ViewFrameId = null;
                    SpeakerDeviceId = null;
                    IsSpeakerControlVisible = false;
                }
            }
        }

        public bool IsSelectedAndActive
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// This and the next two tooltips raise no change notification of their own. Bindings see
        /// new values when NotifyAllPropertiesChanged runs, for example from the IsSpeaking,
        /// IsDoorStation or SpeakerDeviceId setters.
        /// </summary>
        public string ListenToToolTip => this.IsListeningExclusivelyToThisView
                        ? Resources.Stop_listening_to_this_view
                        : Resources.Listen_only_to_this_view;

        public string SpeakToolTip => this.IsLiveSource
                        ? Resources.Speaker_StartSpeaking_Tooltip
                        : Resources.Speak_is_unavailable_in_playback;

        public string PushToTalkToolTip => this.IsLiveSource
            ? Resources.PushToTalkButton
            : Resources.Push_to_Talk_not_available_in_playback;

        public bool IsSpeakerControlVisible
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IsLiveSource
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Set by UpdateSpeaker. When true, the PushToTalk hotkey speaks while held and the stop on
        /// release is delayed. When false, StartOrStopSpeaking toggles the session.
        /// </summary>
        public bool UsePushToTalk
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// True while a door station for this camera rings and during the answered call.
        /// EndSpeaking clears it, and so do the Idle and Canceled events, and the Active event when
        /// this instance is not speaking.
        /// </summary>
        public bool IsIncomingCall
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>
        /// Set to true before the speaker service confirms, so it means a session was requested or
        /// is running. Repeated triggers then take the interrupt branch in StartSpeakingAsync. The
        /// setter notifies all properties because several computed properties depend on it.
        /// </summary>
        public bool IsSpeaking
        {
            get => this.Get<bool>();
            private set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public string ElapsedTimeString
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public bool IsListeningExclusivelyToThisView
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IsExclusivelyListeningToAnyView
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// When streaming resumes while the door station service reports this camera's call as
        /// accepted, SpeakCommand runs. Since nothing is speaking, it resolves to
        /// StartSpeakingAsync and the accepted call is reattached.
        /// </summary>
        public bool IsCameraStreaming
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                CommandManager.InvalidateRequerySuggested();
                if (value && !this.IsSpeaking && this.doorStationNotificationService.IsCallAccepted(this.CameraId))
                {
                    this.SpeakCommand.Execute(null);
                }
            }
        }

        public IdDto CameraId { get; set; }

        public int? ViewFrameId { get; set; }

        /// <summary>
        /// When the id changes mid-session, EndSpeaking resets local state, then the stop is sent
        /// to the old id, which is still in the field at that point. Storing the new value first
        /// would stop the wrong device.
        /// </summary>
        public IdDto SpeakerDeviceId
        {
            get => this.speakerDeviceId;
            set
            {
                if (this.speakerDeviceId == value)
                {
                    return;
                }
                if (this.IsSpeaking)
                {
                    this.EndSpeaking();
                    this.speakerService.StopSpeaking(this.speakerDeviceId);
                }
                this.speakerDeviceId = value;
                // IsSpeakVisible and the other computed properties depend on the speaker id, so
                // every property is re-notified.
                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Needs a speaker, and for door stations also the user setting. For example, a door
        /// station with a speaker and the setting off gives false.
        /// </summary>
        public bool IsSpeakVisible => this.SpeakerDeviceId != null && (!this.IsDoorStation || this.liveViewUserSettings.EnableAudioForDoorStation);

        public bool IsDoorStation
        {
            get => this.isDoorStation;
            set
            {
                this.isDoorStation = value;
                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Hidden only when all four terms are false. For example, a live door station with the
        /// setting off that is not speaking hides the control, and answering a call sets IsSpeaking
        /// and shows it.
        /// </summary>
        public bool ShouldShowVolumeControl => this.IsSpeaking || !this.IsDoorStation || this.liveViewUserSettings.EnableAudioForDoorStation || !this.IsLiveSource;

        public override void OnLoaded()
        {
            // Clears any timer left by an earlier load before a new one is created. The new timer
            // stays stopped until SpeakStarted calls StartTimer.
            this.DisposeTimer();

            this.updateElapsedTimeTimer = new Timer { Interval = PollInterval.TotalMilliseconds };
            this.updateElapsedTimeTimer.Elapsed += this.OnUpdateElapsedTimeTimer;

            this.speakerService.SpeakStarted += this.SpeakStarted;
            this.speakerService.SpeakFinished += this.SpeakFinished;
            this.speakerService.SpeakFailed += this.SpeakFailed;

            this.doorStationNotificationService.Calling += this.DoorStationCalling;
            this.doorStationNotificationService.Active += this.DoorStationActive;
            this.doorStationNotificationService.Idle += this.DoorStationIdleOrCanceled;
            this.doorStationNotificationService.Canceled += this.DoorStationIdleOrCanceled;

            this.speakerHotkeyService.AnswerCallRequested += this.OnAnswerCallRequested;
            this.speakerHotkeyService.IgnoreCallRequested += this.OnIgnoreCallRequested;
            this.speakerHotkeyService.TerminateCallRequested += this.OnTerminateCallRequested;
            this.speakerHotkeyService.EndCallsRequested += this.OnEndCallsRequested;

            this.hotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
            this.hotkeyService.HotkeyReleased += this.OnHotkeyReleased;

            this.exclusivelyListeningNotificationService.StateOfExclusivelyListeningToChanged += this.ExclusivelyListeningChanged;
            // Applies the current exclusive-listening state at once. The null sender never matches
            // this frame, so an active exclusive view elsewhere mutes this one through
            // OverrideMute(true).
            this.ExclusivelyListeningChanged(null, new ExclusivelyListeningToEventArgs(this.exclusivelyListeningNotificationService.IsExclusivelyListeningToActive));

            this.liveViewUserSettings.PropertyChanged += this.LiveViewUserSettingsOnPropertyChanged;

            // Runs after subscribing, using the speaker id and door station flag already derived
            // by the CameraViewFrame setter, so a session or ring already in progress is restored.
            this.InitializeSpeakState();

            if (this.CameraViewFrame?.Camera != null)
            {
                this.CameraViewFrame.Camera.PropertyChanged += this.CameraOnPropertyChanged;
                this.CameraViewFrame.Camera.UserPrivileges.PropertyChanged += this.UserPrivilegesOnPropertyChanged;
            }

            // Re-reads the camera after subscribing, so speaker changes made while unloaded are
            // picked up.
            this.UpdateSpeaker();

            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            // The timer is disposed and service handlers are detached before any session is
            // stopped.
            this.DisposeTimer();

            this.speakerService.SpeakStarted -= this.SpeakStarted;
            this.speakerService.SpeakFinished -= this.SpeakFinished;
            this.speakerService.SpeakFailed -= this.SpeakFailed;

            this.doorStationNotificationService.Calling -= this.DoorStationCalling;
            this.doorStationNotificationService.Active -= this.DoorStationActive;
            this.doorStationNotificationService.Idle -= this.DoorStationIdleOrCanceled;
            this.doorStationNotificationService.Canceled -= this.DoorStationIdleOrCanceled;

            if (this.CameraViewFrame?.Camera != null)
            {
                this.CameraViewFrame.Camera.PropertyChanged -= this.CameraOnPropertyChanged;
                this.CameraViewFrame.Camera.UserPrivileges.PropertyChanged -= this.UserPrivilegesOnPropertyChanged;
            }

            this.speakerHotkeyService.AnswerCallRequested -= this.OnAnswerCallRequested;
            this.speakerHotkeyService.IgnoreCallRequested -= this.OnIgnoreCallRequested;
            this.speakerHotkeyService.TerminateCallRequested -= this.OnTerminateCallRequested;
            this.speakerHotkeyService.EndCallsRequested -= this.OnEndCallsRequested;

            this.hotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
            this.hotkeyService.HotkeyReleased -= this.OnHotkeyReleased;

            // Unregisters this view from the exclusive-listening service before removing the
            // change handler.
            this.exclusivelyListeningNotificationService.Unregister(this);
            this.exclusivelyListeningNotificationService.StateOfExclusivelyListeningToChanged -= this.ExclusivelyListeningChanged;

            this.liveViewUserSettings.PropertyChanged -= this.LiveViewUserSettingsOnPropertyChanged;

            // SpeakFinished was already detached, so the finish event can no longer reach this
            // instance. StopSpeaking sends the audit entry and stop request, and EndSpeaking then
            // resets local state and restores the mute override directly.
            if (this.IsSpeaking)
            {
                Log.Info("Navigated away from camera. Stop Speaking to {0}.", this.speakerDeviceId);

                this.StopSpeaking();
                this.EndSpeaking();
            }

            base.OnUnloaded();
        }

        /// <summary>
        /// Assigning SpeakerDeviceId may end a running session when the id changes. The control
        /// shows only with a speaker and audio-out access. Push-to-talk applies when the camera
        /// supports only push-to-talk or bidirectional push-to-talk, or when the user forces it for
        /// all duplex speakers. For example, a full-duplex camera toggles with the setting off and
        /// uses push-to-talk with it on.
        /// </summary>
        public void UpdateSpeaker()
        {
            this.SpeakerDeviceId = this.CameraViewFrame?.Camera?.SpeakerDeviceId;
            this.IsSpeakerControlVisible = this.CameraViewFrame?.Camera?.SpeakerDeviceId != null && this.CameraViewFrame?.Camera?.UserPrivileges?.HasAudioOutAccess == true;
            this.IsDoorStation = this.CameraViewFrame?.Camera?.IsDoorStation == true;
            this.UsePushToTalk = this.CameraViewFrame?.Camera?.SpeakerSupport == SpeakerSupportDto.PushToTalk ||
                                 this.CameraViewFrame?.Camera?.SpeakerSupport == SpeakerSupportDto.BidirectionalPushToTalk ||
                                 this.liveViewUserSettings.UsePushToTalkForAllDuplex;
        }

        private void ToggleListenExclusivelyToThisView()
        {
            // Sends the current flag and leaves the property unchanged. The service decides the
            // new state and raises StateOfExclusivelyListeningToChanged, which updates the flags
            // through ExclusivelyListeningChanged.
            this.exclusivelyListeningNotificationService.Notify(this, this.IsListeningExclusivelyToThisView);
        }

        /// <summary>
        /// The sender is the view model that requested the change, and a match is judged by
        /// CameraViewFrame reference. With views A and B, when A turns exclusive listening on, A
        /// gets OverrideMute(false) and B gets OverrideMute(true). When it turns off, both restore
        /// their own mute state.
        /// </summary>
        private void ExclusivelyListeningChanged(object sender, ExclusivelyListeningToEventArgs exclusivelyListeningToEventArgs)
        {
            var isSameInstance = ReferenceEquals(((AudioControlViewModel)sender)?.CameraViewFrame, this.CameraViewFrame);
            this.IsListeningExclusivelyToThisView = exclusivelyListeningToEventArgs.IsExclusivelyListeningToActive && isSameInstance;
            this.IsExclusivelyListeningToAnyView = this.exclusivelyListeningNotificationService.IsExclusivelyListeningToActive;
            this.NotifyAllPropertiesChanged();

            if (exclusivelyListeningToEventArgs.IsExclusivelyListeningToActive)
            {
                var isMuted = !isSameInstance;
                this.CameraViewFrame.OverrideMute(isMuted);
            }
            else
            {
                this.CameraViewFrame.RestoreOverrideMute();
            }
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ILiveViewUserSettings.EnableAudioForDoorStation):
                    // Turning door station audio off mutes a door station view at once. Turning it
                    // back on does not unmute it.
                    if (this.IsDoorStation && !this.liveViewUserSettings.EnableAudioForDoorStation)
                    {
                        this.CameraViewFrame.IsMuted = true;
                    }

                    this.NotifyAllPropertiesChanged();
                    break;
                case nameof(ILiveViewUserSettings.UsePushToTalkForAllDuplex):
                    this.UpdateSpeaker();
                    break;
            }
        }

        private void UserPrivilegesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the audio-out privilege feeds the speaker visibility, so other privilege
            // changes are ignored.
            if (e.PropertyName != nameof(Client.Configuration.Server.UserPermission.Data.TotalUserCameraPrivileges.HasAudioOutAccess))
            {
                return;
            }

            this.UpdateSpeaker();
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the speaker id and speaker support affect the state that UpdateSpeaker derives.
            if (e.PropertyName == nameof(CameraViewFrame.Camera.SpeakerDeviceId) ||
                e.PropertyName == nameof(CameraViewFrame.Camera.SpeakerSupport))
            {
                this.UpdateSpeaker();
            }
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys are global, so only the selected and active view reacts.
            if (!this.IsSelectedAndActive)
            {
                return;
            }

            if (e.Name == HotkeyName.PushToTalk)
            {
                // Push-to-talk needs push-to-talk mode, permitted door station audio, a streaming
                // camera and no ringing call.
                bool speakingAllowed = this.UsePushToTalk && (!this.IsDoorStation || this.liveViewUserSettings.EnableAudioForDoorStation);
                if (this.IsCameraStreaming && speakingAllowed && !this.IsIncomingCall)
                {
                    this.StartSpeakingAsync().FailOnFaulted();
                }
            }
            else if (e.Name == HotkeyName.StartOrStopSpeaking)
            {
                bool speakingAllowed = !this.UsePushToTalk && (!this.IsDoorStation || this.liveViewUserSettings.EnableAudioForDoorStation);
                if (this.IsCameraStreaming)
                {
                    // A ringing or answered call bypasses the mode and setting checks. For
                    // example, a ringing door station with audio disabled can still be answered,
                    // and the call ended, through this hotkey.
                    if (speakingAllowed || this.IsIncomingCall)
                    {
                        this.SpeakOrStopSpeaking();
                    }
                }
            }
        }

        private void OnHotkeyReleased(object sender, HotkeyEventArgs e)
        {
            // There is no selection check here. A view that is not speaking returns early in
            // StopSpeaking, so only the speaking view stops.
            if (e.Name != HotkeyName.PushToTalk)
            {
                return;
            }

            // Call sessions are not ended on release. They end through the toggle, Decline or the
            // End hotkeys.
            if (this.IsCameraStreaming && this.UsePushToTalk && !this.IsIncomingCall)
            {
                this.StopSpeaking();
            }
        }

        private void DisposeTimer()
        {
            if (this.updateElapsedTimeTimer == null)
            {
                return;
            }
            // The handler is removed before stopping and disposing. The field is set to null so
            // repeated calls, and the null-conditional calls in StartTimer and StopTimer, do
            // nothing.
            this.updateElapsedTimeTimer.Elapsed -= this.OnUpdateElapsedTimeTimer;
            this.updateElapsedTimeTimer.Stop();
            this.updateElapsedTimeTimer.Dispose();
            this.updateElapsedTimeTimer = null;
        }

        private void SpeakOrStopSpeaking()
        {
            if (this.IsSpeaking)
            {
                this.StopSpeaking();
            }
            else
            {
                this.StartSpeakingAsync().FailOnFaulted();
            }
        }

        private void IgnoreIncomingCall()
        {
            // Only logs, audits and forwards the camera and call id. IsIncomingCall is not changed
            // here.
            Log.Info("ControlEvent - Ignore Incoming Call from {0}", this.CameraId);

            this.liveViewAuditLog.CallIgnore(this.CameraId);
            this.doorStationNotificationService.IgnoreIncomingCall(this.CameraId, this.callId);
        }

        private async Task TerminateIncomingCallAsync()
        {
            // The call is terminated through the speaker device, so without a speaker id nothing
            // is sent.
            if (this.speakerDeviceId == null)
            {
                Log.Info("Unable to terminate call due to missing speaker device ID.");
                return;
            }

            Log.Info("ControlEvent - Terminate Incoming Call from {0}", this.CameraId);
            // The audit entry is written before the attempt, so it is recorded even when
            // termination fails. Exceptions passing the IsNotFatal filter are logged and
            // swallowed, and others fault the returned task.
            this.liveViewAuditLog.CallEnd(this.CameraId);
            try
            {
                await this.callFacade.TerminateCallAsync(this.speakerDeviceId, this.callId);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info($"Failed to terminate call \"{this.callId}\". Error: {ex}");
            }
        }

        /// <summary>
        /// The guards run in order. Without a speaker it returns silently, and without a microphone
        /// it shows a message. If this instance is already speaking, a pending push-to-talk stop is
        /// cancelled so the session continues. If the service reports the device busy, a failure
        /// message is shown.
        /// </summary>
        private async Task StartSpeakingAsync()
        {
            if (this.speakerDeviceId == null)
            {
                return;
            }

            if (!this.microphoneService.IsMicrophoneAvailable())
            {
                this.ShowNoMicrophoneAvailableMessage();
                return;
            }

            if (this.IsSpeaking)
            {
                this.InterruptSpeakDeactivation();

                return;
            }

            if (this.speakerService.IsSpeaking(this.speakerDeviceId))
            {
                this.ShowTransmitAudioFailedMessage();

                return;
            }

            // Set before awaiting the service, so triggers arriving meanwhile take the interrupt
            // branch instead of starting twice.
            this.IsSpeaking = true;

            var elapsedTime = TimeSpan.Zero;
            this.ElapsedTimeString = elapsedTime.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);

            // For a door station, speaking counts as answering the call and forces its audio on.
            // In push-to-talk without a ringing call, the next step forces it off again, and the
            // later call wins.
            if (this.IsDoorStation)
            {
                Log.Info("ControlEvent - Answer Call from {0}", this.CameraId);
                this.liveViewAuditLog.CallAnswer(this.CameraId);
                this.CameraViewFrame.OverrideMute(false);
            }
            else
            {
                Log.Info("ControlEvent - Start Speaking to {0}", this.SpeakerDeviceId);
                this.liveViewAuditLog.SpeakStarted(this.CameraId);
            }

            // While talking in push-to-talk mode, the view's own audio is muted. A call answer
            // keeps it audible.
            if (this.UsePushToTalk && !this.IsIncomingCall)
            {
                this.CameraViewFrame.OverrideMute(true);
            }

            // The view frame id passed here comes back in the speak events, where
            // IsSameSpeakerAndView matches it.
            await this.speakerService.StartSpeakingAsync(this.CameraId, this.SpeakerDeviceId, this.IsIncomingCall, this.ViewFrameId);
        }

        private void InterruptSpeakDeactivation()
        {
            // Cancelling the token makes the delayed stop task throw before it restores the mute
            // or stops speaking.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
        }

        private void SpeakStarted(object sender, SpeakEventArgs speakEventArgs)
        {
            // The timer starts on the service's confirmation, not when the request is sent.
            if (this.IsSameSpeakerAndView(speakEventArgs))
            {
                this.StartTimer();
            }
        }

        private void SpeakFinished(object sender, SpeakEventArgs speakEventArgs)
        {
            if (this.IsSameSpeakerAndView(speakEventArgs))
            {
                this.EndSpeaking();
            }
        }

        private void SpeakFailed(object sender, SpeakEventArgs speakEventArgs)
        {
            if (this.IsSameSpeakerAndView(speakEventArgs))
            {
                this.EndSpeaking();
                this.ShowTransmitAudioFailedMessage();
            }
        }

        /// <summary>
        /// Resets local session state. It is reached from the finish and fail events, from a
        /// speaker change and from unloading. Clearing IsSpeaking re-notifies all properties.
        /// </summary>
        private void EndSpeaking()
        {
            this.StopTimer();

            // This undoes the OverrideMute(false) set when a door station call was answered, and
            // the push-to-talk mute, also when the session ends before the key is released.
            if (this.IsDoorStation || this.UsePushToTalk)
            {
                this.CameraViewFrame.RestoreOverrideMute();
            }

            this.IsSpeaking = false;
            this.IsIncomingCall = false;
        }

        private void StopSpeaking()
        {
            // A session that is not running, or has no speaker, is ignored, so stray release
            // hotkeys do nothing.
            if (!this.IsSpeaking || this.SpeakerDeviceId == null)
            {
                return;
            }

            // The audit type follows IsIncomingCall at this moment, so callers that clear the flag
            // afterwards still record a call end.
            if (this.IsIncomingCall)
            {
                Log.Info("ControlEvent - End Call from {0}", this.CameraId);

                this.liveViewAuditLog.CallEnd(this.CameraId);
            }
            else
            {
                Log.Info("ControlEvent - Stop Speaking to {0}", this.SpeakerDeviceId);
                this.liveViewAuditLog.SpeakStopped(this.CameraId);
            }

            // In push-to-talk the stop is deferred by the user's release delay. The audit entry is
            // already written, and IsSpeaking stays true until SpeakFinished arrives. For example,
            // with a 500 ms delay and a re-press after 300 ms, the stop is cancelled and the
            // session continues, and the re-press writes no new start entry.
            if (this.UsePushToTalk && !this.IsIncomingCall)
            {
                this.cts?.Cancel();
                this.cts?.Dispose();
                this.cts = new CancellationTokenSource();
                var token = this.cts.Token;

                Task.Run(async () =>
                {
                    // If the delay is cancelled, Task.Delay throws before the mute is restored or
                    // speaking is stopped, so the pending stop is dropped. The delay uses the
                    // token captured when the task was queued.
                    await Task.Delay(this.liveViewUserSettings.PushToTalkReleaseDelayInMilliseconds, token);
                    this.CameraViewFrame.RestoreOverrideMute();
                    // The speaker id is read when the delay ends, not when the key was released.
                    this.speakerService.StopSpeaking(this.SpeakerDeviceId);
                }, token).FailOnFaulted();
            }
            else
            {
                // Outside push-to-talk, and for every call, the stop is sent at once.
                this.speakerService.StopSpeaking(this.SpeakerDeviceId);
            }
        }

        private void StartTimer()
        {
            var elapsedTime = TimeSpan.Zero;
            // The label shows "00:00" until the first tick.
            this.ElapsedTimeString = elapsedTime.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);
            this.updateElapsedTimeTimer?.Start();
        }

        private void StopTimer()
        {
            this.updateElapsedTimeTimer?.Stop();
        }

        private void OnUpdateElapsedTimeTimer(object sender, ElapsedEventArgs e)
        {
            this.SetElapsedTimeString();
        }

        private void SetElapsedTimeString()
        {
            // The duration comes from the speaker service, not from a local counter. A session
            // restored on load therefore shows its true elapsed time.
            var elapsedTime = this.speakerService.GetSpeakDuration(this.SpeakerDeviceId);
            this.ElapsedTimeString = elapsedTime.ToString(ElapsedTimeFormat, CultureInfo.CurrentCulture);
        }

        private void DoorStationCalling(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            // The event is raised for every door station, so the camera id filters it to this
            // view.
            if (doorStationEventArgs.CameraId == this.CameraId)
            {
                Log.Info("Door station {0} calling.", this.CameraId);
                this.callId = doorStationEventArgs.CallId;
                // Runs before IsIncomingCall is set, so a running session is audited as a speak
                // stop rather than a call end.
                if (this.IsSpeaking)
                {
                    this.StopSpeaking();
                }

                this.IsIncomingCall = true;
            }
        }

        private void DoorStationActive(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            if (doorStationEventArgs.CameraId == this.CameraId)
            {
                // If this instance holds no session, the active call is handled elsewhere and the
                // ring indicator is cleared.
                if (!this.IsSpeaking)
                {
                    Log.Info("Another client has answered the call from door station {0}.", this.CameraId);
                    this.IsIncomingCall = false;
                }
            }
        }

        private void DoorStationIdleOrCanceled(object sender, DoorStationEventArgs doorStationEventArgs)
        {
            if (doorStationEventArgs.CameraId == this.CameraId)
            {
                Log.Info("Door station {0} is idle.", this.CameraId);
                // Runs while IsIncomingCall is still true, so an answered call is audited as a
                // call end.
                if (this.IsSpeaking)
                {
                    this.StopSpeaking();
                }

                this.IsIncomingCall = false;
            }
        }

        /// <summary>
        /// Rebuilds state on load in three cases. It restores a session the service still runs on
        /// this speaker, restores a ringing door station together with its call id, or resets both
        /// flags.
        /// </summary>
        private void InitializeSpeakState()
        {
            if (this.SpeakerDeviceId != null && this.speakerService.IsSpeaking(this.SpeakerDeviceId))
            {
                this.IsSpeaking = true;
                this.IsIncomingCall = this.speakerService.IsIncomingCall(this.SpeakerDeviceId);
                this.SetElapsedTimeString();
                this.StartTimer();
            }
            else if (this.IsDoorStation && this.doorStationNotificationService.IsDoorStationCalling(this.CameraId))
            {
                Log.Info("Door station {0} calling.", this.CameraId);
                this.doorStationNotificationService.TryGetCallId(this.CameraId, out this.callId);
                this.IsSpeaking = false;
                this.IsIncomingCall = true;
            }
            else
            {
                this.IsSpeaking = false;
                this.IsIncomingCall = false;
            }

            // Door station audio stays muted when it is disabled, unless a call is already in
            // progress.
            if (this.IsDoorStation && !this.IsSpeaking && !this.liveViewUserSettings.EnableAudioForDoorStation)
            {
                this.CameraViewFrame.IsMuted = true;
            }
        }

        private bool IsSameSpeakerAndView(SpeakEventArgs speakEventArgs)
        {
            // Both ids must match. Two views of the same camera share the speaker but differ in
            // view frame id, so only the view that started the session reacts.
            return speakEventArgs.SpeakerDeviceId == this.speakerDeviceId && speakEventArgs.ViewFrameId == this.ViewFrameId;
        }

        private void ShowTransmitAudioFailedMessage()
        {
            // Reused both when the start fails because the device is busy and when the service
            // reports a failure.
            this.viewService.ShowMessageBoxWithTelemetry(
                this,
                Client.Properties.Resources.Speaker_TransmitAudioFailed,
                Client.Properties.Resources.Speaker_TransmitAudioFailed_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation,
                UserInteractionTelemetryResources.CouldNotConnectToDevice);
        }

        private void ShowNoMicrophoneAvailableMessage()
        {
            this.viewService.ShowMessageBoxWithTelemetry(
                this,
                Client.Properties.Resources.Speaker_NoMicrophoneAvailable,
                Client.Properties.Resources.Speaker_NoMicrophoneAvailable_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation,
                UserInteractionTelemetryResources.NoMicrophoneAvailable);
        }

        private void OnIgnoreCallRequested(object sender, DoorStationEventArgs e)
        {
            if (e.CameraId == this.CameraId)
            {
                this.IgnoreIncomingCall();
            }
        }

        private void OnTerminateCallRequested(object sender, DoorStationEventArgs e)
        {
            if (e.CameraId == this.CameraId)
            {
                this.TerminateIncomingCallAsync().FailOnFaulted();
            }
        }

        private void OnAnswerCallRequested(object sender, DoorStationEventArgs e)
        {
            if (e.CameraId == this.CameraId)
            {
                // Answering is skipped when a session already runs, so a repeated request does not
                // interrupt it.
                if (!this.IsSpeaking)
                {
                    this.StartSpeakingAsync().FailOnFaulted();
                }
            }
        }

        private void OnEndCallsRequested(object sender, EventArgs e)
        {
            // Stops any session of this view, whether a call or plain speaking. The camera id is
            // not checked.
            if (this.IsSpeaking)
            {
                this.StopSpeaking();
            }
        }
    }
}
