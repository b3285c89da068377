/*
 * Turns jog-shuttle device input into playback, PTZ and hotkey actions. Init starts the device and
 * subscribes to its update and key-up events. Each update is marshalled to the UI thread and
 * handled as one of jog wheel, shuttle wheel or buttons, checked in that order. The jog wheel
 * steps the active playback, the shuttle wheel drives both the selected live camera and playback
 * speed or skipping, and buttons run an assigned hotkey through the shared key pattern handler,
 * falling back to a fixed command. The recordings control is resolved lazily on first use.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Application.Alarms;
using Client.Common.Cameras.Data;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Properties;
using Client.Recording.WorkspaceRecordings;
using Client.LiveView.Views.UI;

namespace Client.Application.Hotkeys.Private
{
    /// <summary>
    /// Hotkey jog shuttle handler
    /// </summary>
    [SingleInstance]
    public class HotkeyJogShuttleHandler : IHotkeyJogShuttleHandler
    {
        /// <summary>
        /// This is the neutral slider value: shuttle positions are added to it, and it is restored
        /// when the shuttle returns to 0.
        /// </summary>
        private const double SpeedRatioDefaultValue = 6;
        private readonly IKeyPatternHandler keyPatternHandler;
        private readonly IDispatcherService dispatcherService;
        private readonly ILiveViewControl liveViewControl;
        /// <summary>
        /// Lazy, so the recordings control is created only when a jog, shuttle or button event
        /// first asks for it.
        /// </summary>
        private readonly Lazy<IRecordingsControl> recordingsControl;
        private readonly IAlarmLogHotKeyService alarmLogHotKeyService;

        /// <summary>JogShuttle constructor</summary>
        public HotkeyJogShuttleHandler(IKeyPatternHandler keyPatternHandler, IDispatcherService dispatcherService, ILiveViewControl liveViewControl, Lazy<IRecordingsControl> recordingsControl, IAlarmLogHotKeyService alarmLogHotKeyService)
        {
            this.keyPatternHandler = keyPatternHandler;
            this.dispatcherService = dispatcherService;
            this.liveViewControl = liveViewControl;
            this.recordingsControl = recordingsControl;
            this.alarmLogHotKeyService = alarmLogHotKeyService;
        }

        /// <summary>
        /// KeyUp event
        /// </summary>
        public event EventHandler<JogShuttleEventArgs> KeyUp;

        /// <summary>
        /// Init jogShuttle handler
        /// </summary>
        public void Init()
        {
            TelvonexJogShuttle.JogShuttleStart();
            TelvonexJogShuttle.JogShuttleUpdate += JogShuttleStatusChanged;
            TelvonexJogShuttle.KeyUp += OnjogShuttleKeyUp;
        }

        /// <summary>
        /// Stop jogShuttle handler
        /// </summary>
        public void Stop()
        {
            // Only the update handler is detached here; the KeyUp handler attached in Init stays
            // attached.
            TelvonexJogShuttle.JogShuttleUpdate -= JogShuttleStatusChanged;
            TelvonexJogShuttle.JogShuttleStop();
        }

        private Recording.WorkspaceRecordings.Playback.PlaybackControl GetActivePlaybackControl()
        {
            IRecordingsControl recordingControl = GetCurrentRecordingControl();

            // Returns null when there is no recordings control or no active playback.
            return recordingControl?.GetActivePlaybackControl();
        }

        private Recording.WorkspaceRecordings.Playback.PlaybackControl GetPlaybackControl()
        {
            IRecordingsControl recordingControl = GetCurrentRecordingControl();

            return recordingControl?.GetPlaybackControl();
        }

        /// <summary>
        /// Get the active camera from LiveView. This depends on: LiveView is the selected workspace (implicit),
        /// A camera is selected (actively)
        /// </summary>
        private CameraModel GetActiveLiveViewCamera()
        {
            IViewPageViewModel currentViewPageInLiveView = GetCurrentViewPageInLiveView();

            if (currentViewPageInLiveView == null)
            {
                Log.Info("No view page active.");
                // Every failure case returns NullCamera rather than null.
                return CameraModel.NullCamera;
            }
            var cameraViewFrameViewModel = currentViewPageInLiveView.SelectedViewFrameViewModel as CameraViewFrameViewModel;

            // A camera is also refused while the key pattern handler is not in execution mode.
            if (cameraViewFrameViewModel == null || !keyPatternHandler.IsInExecutionMode)
            {
                Log.Info("No camera selected.");
                return CameraModel.NullCamera;
            }

            // Only a frame whose play state is Playing yields its camera.
            if (cameraViewFrameViewModel.PlayState != Client.LiveView.Views.UI.ViewFramePlayState.Playing)
            {
                Log.Info("JoygShuttle: No streaming from camera");
                return CameraModel.NullCamera;
            }

            return cameraViewFrameViewModel.Camera;
        }

        private IViewPageViewModel GetCurrentViewPageInLiveView()
        {
            return liveViewControl.ActiveViewPageViewModel;
        }

        private IRecordingsControl GetCurrentRecordingControl()
        {
            return recordingsControl.Value;
        }

        private void JogDial(int step)
        {
            Recording.WorkspaceRecordings.Playback.PlaybackControl playbackControl = GetActivePlaybackControl();
            if (playbackControl == null)
            {
                return;
            }

            // Only a step of exactly 1 steps forward; any other value, including 0 or 2, steps
            // back.
            if (step == 1)
            {
                playbackControl.StepNext();
            }
            else
            {
                playbackControl.StepPrevious();
            }
        }

        private void ShuttleDial(int step)
        {
            CameraModel activeCamera = GetActiveLiveViewCamera();
            // The camera lookup returns NullCamera rather than null when no streaming live camera
            // is selected, so HandleMovement is reached on those shuttle updates with NullCamera.
            if (activeCamera != null)
            {
                JogShuttleControl.HandleMovement(step, activeCamera);
            }

            // Live and playback handling are not exclusive: the same shuttle position also acts on
            // playback.
            Recording.WorkspaceRecordings.Playback.PlaybackControl playbackControl = GetActivePlaybackControl();
            if (playbackControl == null)
            {
                // Without an active playback control, the general one, if any, stops skipping and
                // is reset to the neutral speed.
                Recording.WorkspaceRecordings.Playback.PlaybackControl playbackControl2 = GetPlaybackControl();
                if (playbackControl2 == null)
                {
                    return;
                }

                playbackControl2.ContinuousSkip(0.0, 0.0);
                playbackControl2.SpeedRatioSliderValue = SpeedRatioDefaultValue;
            }
            else
            {
                if (playbackControl.IsPaused)
                {
                    // Paused playback is skipped continuously by the shuttle position, with 500.0
                    // as the second argument. Running playback gets its speed slider set instead;
                    // for example, position +3 gives 9 and −2 gives 4.
                    playbackControl.ContinuousSkip(step, 500.0);
                }
                else
                {
                    playbackControl.SpeedRatioSliderValue = step + SpeedRatioDefaultValue;
                }

                // A shuttle back at 0 always ends at the neutral speed, both after the paused skip
                // and after the 0 + 6 set for running playback.
                if (step == 0)
                {
                    playbackControl.SpeedRatioSliderValue = SpeedRatioDefaultValue;
                }
            }
        }

        private void ExecuteStaticButtonCommand(int command)
        {
            IRecordingsControl recordingsControl = GetCurrentRecordingControl();

            // Without a recordings control only command 4 continues, since it uses the alarm log
            // service rather than recordings.
            if (recordingsControl == null)
            {
                if (command != 4)
                {
                    Log.Error("JogShuttle button command {0} not supported", command);
                    return;
                }
            }

            switch (command)
            {
                // Commands 1, 2, 3, 5 and 6 are accepted but do nothing; only 4 acts.
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    alarmLogHotKeyService.PlayRecording();
                    break;
                case 5:
                    break;
                case 6:
                    break;
                default:
                    Log.Error("JogShuttle button command {0} not supported", command);
                    break;
            }

        }

        private void HandleJogShuttleButtons(bool[] buttonCommands)
        {
            // Buttons are handled while hotkeys execute or while the jog shuttle itself is the
            // device being configured.
            if (!keyPatternHandler.IsInExecutionMode && keyPatternHandler.DeviceInConfiguration != HotkeyDeviceType.JogShuttle)
            {
                return;
            }

            // The loop starts at 1, so the button number equals the array index; index 0 is not
            // read.
            for (int buttonNumber = 1; buttonNumber < buttonCommands.Length; buttonNumber++)
            {
                if (buttonCommands[buttonNumber])
                {
                    // Each pressed button becomes its own one-key pattern, replacing any keys
                    // collected before.
                    keyPatternHandler.Clear();
                    keyPatternHandler.AddKey(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Hotkeys_JogShuttleButton, buttonNumber), HotkeyDeviceType.JogShuttle, true);
                    // The fixed command runs only when no hotkey pattern was executed for this
                    // button.
                    if (!keyPatternHandler.TryExecuteKeyPattern())
                    {
                        ExecuteStaticButtonCommand(buttonNumber);
                    }
                }
            }
        }

        private void JogShuttleStatusChanged(object sender, JogShuttleEventArgs e)
        {
            // Dispatching ensures playback controls and view models are touched only from the UI
            // thread.
            dispatcherService.DispatchOnUIThread(() =>
                                                 {
                                                     // If several flags are set, jog wins over shuttle
                                                     // and shuttle over buttons; only one is handled per
                                                     // update.
                                                     if (e.State.IsJogWheelMoveDetected)
                                                     {
                                                         JogDial(e.State.JogWheel);
                                                     }
                                                     else if (e.State.IsShuttleWheelMoveDetected)
                                                     {
                                                         ShuttleDial(e.State.ShuttleWheel);
                                                     }
                                                     else if (e.State.IsButtonCommandDetected)
                                                     {
                                                         HandleJogShuttleButtons(e.State.GetButtonCommands());
                                                     }
                                                 });
        }

        private void OnjogShuttleKeyUp(object sender, JogShuttleEventArgs e)
        {
            dispatcherService.DispatchOnUIThread(() =>
                                                 {
                                                     // KeyUp subscribers are also notified on the UI
                                                     // thread.
                                                     if (KeyUp != null)
                                                     {
                                                         KeyUp(this, e);
                                                     }
                                                 });
        }
    }
}
