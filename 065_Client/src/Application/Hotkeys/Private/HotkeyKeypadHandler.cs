/*
 * Turns presses from a hardware keypad into hotkey patterns and built-in navigation. Keypad events
 * are dispatched to the UI thread. There, buttons 10 and 11 are handled first: 11 is a held
 * modifier and 10 steps split views. Buttons 17 to 21 run a pattern on their own, and 12 to 16 end
 * a sequence. Any other button appends a number to the pattern. An ending button first tries the
 * configured pattern. If that fails in execution mode, it uses the typed number to go to a view,
 * camera, preset or playback time, with the modifier reversing the direction of next and previous
 * steps. A timer created in Init clears an unfinished number, and Stop disposes that timer.
 */
namespace Client.Application.Hotkeys.Private
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Timers;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;
    using Client.Application.Alarms;
    using Client.Application.ViewNavigation;
    using Client.Application.Workspace;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Client.Recording.WorkspaceRecordings;
    using Client.Recording.WorkspaceRecordings.Playback;
    using Client.Common;

    /// <summary>
    /// NOTE!
    /// In order to run the compiled dll you need to add the unmanaged dll.
    /// TelvonexKeypadModule.dll
    /// </summary>
    [SingleInstance]
    public class HotkeyKeypadHandler : IHotkeyKeypadHandler, IDisposable
    {
        /// <summary>
        /// In milliseconds. After 10 seconds with no keypad key down, a partly typed number is
        /// dropped.
        /// </summary>
        private const int KeypadInputTimeout = 10000;
        private readonly IDispatcherService dispatcherService;
        private readonly IHotkeyKeypadLightHandler lightHandler;
        private readonly IKeyPatternHandler keyPatternHandler;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ILiveViewControl liveViewControl;
        private readonly Lazy<IRecordingsControl> recordingsControl;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IAlarmLogHotKeyService alarmLogHotKeyService;
        private readonly IViewNavigationService viewNavigationService;
        /// <summary>
        /// Created by Init and set to null by Dispose. In execution mode, each numeric press starts
        /// it and any later non-direct key down stops it.
        /// </summary>
        private Timer timerKeypadInput;
        /// <summary>
        /// Set by button 11 going down and cleared when it goes up. While it is set, execute
        /// buttons skip pattern execution, and next/previous navigation runs backwards.
        /// </summary>
        private bool isAltPressed;

        public HotkeyKeypadHandler(
            IHotkeyKeypadLightHandler hotkeyLightHandler,
            IKeyPatternHandler keyPatternHandler,
            IDispatcherService dispatcherService,
            ICacheService cacheService,
            IServerSelectionService serverSelectionService,
            ILiveViewControl liveViewControl,
            Lazy<IRecordingsControl> recordingsControl,
            ISelectedWorkspaceService selectedWorkspaceService,
            IAlarmLogHotKeyService alarmLogHotKeyService,
            IViewNavigationService viewNavigationService)
        {
            this.lightHandler = hotkeyLightHandler;
            this.keyPatternHandler = keyPatternHandler;
            this.dispatcherService = dispatcherService;
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
            this.liveViewControl = liveViewControl;
            this.recordingsControl = recordingsControl;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.alarmLogHotKeyService = alarmLogHotKeyService;
            this.viewNavigationService = viewNavigationService;
        }

        /// <summary>
        /// Raised on the UI thread for key releases only, after the modifier state has been
        /// updated, with the args that came from the keypad.
        /// </summary>
        public event EventHandler<KeypadEventArgs> KeyUp;

        public void Init()
        {
            try
            {
                // The keypad is started before checking for a device, so the update event is only
                // subscribed when one is attached. The lights follow only a started keypad.
                TelvonexKeypad.KeypadStart();
                this.lightHandler.Init();

                // Key events are subscribed only if a device is attached when Init runs.
                if (TelvonexKeypad.IsDeviceAttached())
                {
                    TelvonexKeypad.KeypadUpdate += this.KeyPadStatusChanged;
                }
            }
            catch (TypeInitializationException e)
            {
                // Keypad most probably not installed.
                Log.Info("Component TelvonexJoystickModule.dll not registered {0}", e);
            }
            
            // The timer is created even when the keypad API failed to load, so the key handlers
            // always find a timer after Init.
            this.timerKeypadInput = new Timer();
            this.timerKeypadInput.Interval = KeypadInputTimeout;
            // System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default,
            // so the handler dispatches to the UI thread and stops the timer itself.
            this.timerKeypadInput.Elapsed += this.TimerKeypadInput_Elapsed;
        }

        public void Stop()
        {
            this.lightHandler?.Stop();

            try
            {
                TelvonexKeypad.KeypadStop();
                TelvonexKeypad.KeypadUpdate -= this.KeyPadStatusChanged;
            }
            catch (TypeInitializationException e)
            {
                Log.Info("Component TelvonexJoystickModule.dll not registered {0}", e);
            }

            // Stop also disposes the timer. The field is then null until Init creates a new one.
            this.Dispose(true);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Can be called more than once, because the field is set to null after the first disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.timerKeypadInput != null)
            {
                this.timerKeypadInput.Elapsed -= this.TimerKeypadInput_Elapsed;
                this.timerKeypadInput.Dispose();
                this.timerKeypadInput = null;
            }
        }

        private void KeyPadStatusChanged(object sender, KeypadEventArgs e)
        {
            Log.Info("KeyPadStatusChanged");
            // All keypad handling runs inside this dispatch, so the pattern handler, the timer and
            // isAltPressed are only used on the UI thread.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (e.KeyDown)
                {
                    this.KeyDownHandler(e.ButtonIndex);
                    return;
                }

                this.KeyUpHandler(e.ButtonIndex);
                this.KeyUp?.Invoke(this, e);
            });
        }

        private void KeyDownHandler(int buttonIndex)
        {
            Log.Info("KeyPadDownHandler");
            // Presses are ignored unless hotkeys are executing or the keypad is the device being
            // configured.
            if (!this.keyPatternHandler.IsInExecutionMode && this.keyPatternHandler.DeviceInConfiguration != HotkeyDeviceType.Keypad)
            {
                return;
            }

            // Buttons 10 and 11 are checked before the configuration filter, so they keep their
            // behaviour during configuration and are never recorded.
            if (IsAltTabButton(buttonIndex))
            {
                this.HandleAltTabButton(buttonIndex);
                return;
            }

            // During configuration, buttons 12 to 15 are rejected, but 16 and the direct keys can
            // still be recorded.
            if (!this.keyPatternHandler.IsInExecutionMode && IsInvalidConfigurationKey(buttonIndex))
            {
                return;
            }

            if (IsDirectKey(buttonIndex))
            {
                this.HandleDirectKey(buttonIndex);
                return;
            }

            // Stops the countdown on every non-direct key. A numeric press restarts it from the
            // full timeout.
            if (this.keyPatternHandler.IsInExecutionMode)
            {
                this.timerKeypadInput.Stop();
            }

            if (IsExecuteKey(buttonIndex))
            {
                this.HandleExecuteButton(buttonIndex);
                return;
            }

            this.HandleNumericButton(buttonIndex);
        }

        private void KeyUpHandler(int buttonIndex)
        {
            if (buttonIndex == 11)
            {
                this.isAltPressed = false;
            }
        }

        /// <summary>
        /// Drops the unfinished sequence once the timeout passes without input.
        /// </summary>
        private void TimerKeypadInput_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.keyPatternHandler.Clear();
                this.timerKeypadInput.Stop();
            });
        }

        /// <summary>
        /// Key functions are: * for toggle view or in execute mode show alarm *next And other related functions.
        /// Also handles the light for the execute key.
        /// </summary>
        /// <param name="buttonIndex">
        /// The button pressed.
        /// </param>
        private void HandleExecuteButton(int buttonIndex)
        {
            // An execute or direct key already in the pattern means the last sequence is finished,
            // so a new one starts here.
            if (this.ContainsExecuteKey())
            {
                this.keyPatternHandler.Clear();
            }

            this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(buttonIndex), HotkeyDeviceType.Keypad, true, true);
            // With the modifier held, execution is skipped and only the built-in functions can
            // run.
            if (!this.isAltPressed && this.keyPatternHandler.TryExecuteKeyPattern())
            {
                this.keyPatternHandler.Clear();
                return;
            }

            if (this.keyPatternHandler.IsInExecutionMode)
            {
                this.ExecuteStaticKeypadFunctions(buttonIndex);
            }
        }

        private void HandleNumericButton(int buttonIndex)
        {
            // Same reset as for execute buttons: a digit after a finished sequence begins a new
            // number.
            if (this.ContainsExecuteKey())
            {
                this.keyPatternHandler.Clear();
            }

            this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(buttonIndex), HotkeyDeviceType.Keypad, false, false);
            if (this.keyPatternHandler.IsInExecutionMode)
            {
                // For example, digits pressed 3 seconds apart keep the number alive, but a
                // 10-second pause clears it.
                this.timerKeypadInput.Start();
            }
        }

        private static bool IsInvalidConfigurationKey(int button)
        {
            if (button >= 12 && button <= 15)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks for any ending key, that is buttons 12 to 21, which covers both execute keys and
        /// direct keys.
        /// </summary>
        private bool ContainsExecuteKey()
        {
            if (this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(12)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(13)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(14)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(15)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(16)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(17)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(18)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(19)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(20)) ||
                this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(21)))
            {
                return true;
            }

            return false;
        }

        private void ExecuteStaticKeypadFunctions(int buttonIndex)
        {
            // An empty pattern skips the switch, but the pattern is cleared either way.
            if (!string.IsNullOrEmpty(this.keyPatternHandler.KeyPattern.Pattern))
            {
                switch (buttonIndex)
                {
                    case 12:
                        this.GotoView();
                        break;

                    case 13:
                        this.GotoCamera();
                        break;

                    case 14:
                        this.GotoPreset();
                        break;

                    // Time Button
                    case 15:
                        this.SetPlaybackPosition();
                        break;

                    // * Button.
                    case 16:
                        // Button 16 does something only with the modifier held.
                        if (this.isAltPressed)
                        {
                            this.alarmLogHotKeyService.SelectPreviousAlarm();
                        }

                        break;
                }
            }

            this.keyPatternHandler.Clear();
        }

        private static bool IsDirectKey(int button)
        {
            if (button >= 17 && button <= 21)
            {
                return true;
            }

            return false;
        }       

        private static bool IsAltTabButton(int button)
        {
            if (button == 11 || button == 10)
            {
                return true;
            }

            return false;
        }

        private void HandleAltTabButton(int button)
        {
            // Button 11 only records the modifier; its release is handled in KeyUpHandler.
            if (button == 11)
            {
                this.isAltPressed = true;
                return;
            }

            // Button 10 steps split views only in the LiveView workspace: forward normally,
            // backward with the modifier held.
            if (this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.LiveView)
            {
                return;
            }

            if (!this.isAltPressed)
            {
                this.liveViewControl.SplitViewNext();
                return;
            }

            this.liveViewControl.SplitViewPrevious();
        }

        private void HandleDirectKey(int button)
        {
            this.keyPatternHandler.Clear();
            this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(button), HotkeyDeviceType.Keypad, true);
            // Whether a direct-key pattern matched is not checked, and nothing else happens either
            // way.
            this.keyPatternHandler.TryExecuteKeyPattern();
        }

        private void SetPlaybackPosition()
        {
            PlaybackControl playback = this.GetPlaybackControl();
            if (playback == null)
            {
                return;
            }

            // The new time keeps the date of the current clock position, read in local time, and
            // only replaces the time of day.
            DateTime clockPosition = playback.ClockPosition.Value.ToLocalTime();
            if (this.TryParseKeyPatternAsTime(clockPosition.Year, clockPosition.Month, clockPosition.Day, out DateTime parsedTime))
            {
                SetClockPosition(playback, parsedTime);
            }
        }

        private static void SetClockPosition(PlaybackControl playback, DateTime parsedTime)
        {
            // Clamps to the timeline. A time before the start goes to the start and a time after
            // the end goes to the end. Anything else is converted back to UTC, the form the start
            // and end are compared in after ToLocalTime.
            if (playback.TimelineStartTime.HasValue && parsedTime < playback.TimelineStartTime.Value.ToLocalTime())
            {
                playback.ClockPosition = playback.TimelineStartTime;
            }
            else if (playback.TimelineEndTime.HasValue && parsedTime > playback.TimelineEndTime.Value.ToLocalTime())
            {
                playback.ClockPosition = playback.TimelineEndTime;
            }
            else
            {
                playback.ClockPosition = parsedTime.ToUniversalTime();
            }
        }

        /// <summary>
        /// Reads the number as H, HH, HMM, HHMM, HMMSS or HHMMSS. For example, 7 gives 07:00:00,
        /// 1234 gives 12:34:00, 93015 gives 09:30:15, and 2561 fails because hour 25 is out of
        /// range.
        /// </summary>
        private bool TryParseKeyPatternAsTime(int year, int month, int day, out DateTime parsedTime)
        {
            int hour = 0, minutes = 0, seconds = 0;

            int pattern = this.GetKeypatternAsInteger();
            parsedTime = default(DateTime);
            if (pattern < 0)
            {
                return false;
            }

            // The digit count chooses how the number is split into hours, minutes and seconds.
            int length = pattern.ToString(CultureInfo.CurrentCulture).Length;

            if (length >= 1 && length <= 2)
            {
                hour = pattern;
            }
            else if (length >= 3 && length <= 4)
            {
                hour = pattern / 100;
                minutes = pattern % 100;
            }
            else if (length >= 5 && length <= 6)
            {
                hour = pattern / 10000;
                pattern -= (hour * 10000);
                minutes = pattern / 100;
                seconds = pattern - (minutes * 100);
            }

            if (hour < 0 || hour >= 24 || minutes < 0 || minutes >= 60 || seconds < 0 || seconds >= 60)
            {
                return false;
            }

            parsedTime = new DateTime(year, month, day, hour, minutes, seconds);
            return true;
        }

        private void GotoPreset()
        {
            if (this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.LiveView)
            {
                return;
            }

            // A typed number n selects preset n-1, so 3 goes to preset 2 and 0 is held at preset
            // 0. With no number, the preset steps next or previous.
            int index = this.GetKeypatternAsInteger();

            if (index >= 0)
            {
                int cmdIndex = index - 1;
                if (cmdIndex < 0)
                {
                    cmdIndex = 0;
                }

                this.liveViewControl.GotoPreset(cmdIndex);
            }
            else
            {
                Log.Info("Keypad input data not integer.");

                if (this.isAltPressed)
                {
                    this.GotoPreviousPreset();
                }
                else
                {
                    this.GotoNextPreset();
                }
            }
        }

        private void GotoNextPreset()
        {
            this.liveViewControl.GotoNextPreset();
        }

        private void GotoPreviousPreset()
        {
            this.liveViewControl.GotoPreviousPreset();
        }

        private void GotoCamera()
        {
            // Gets -1 when no number was typed, which the navigation methods treat as a next or
            // previous step.
            int viewIndex = this.GetKeypatternAsInteger();

            Log.Info("Goto camera {0}", viewIndex);

            // If main window is active always Goto cameras in main window.
            // Else always goto cameras in Monitor
            if (System.Windows.Application.Current.MainWindow.IsActive)
            {
                this.NavigateToCameraInMainWindow(viewIndex);
            }
            else
            {
                this.NavigateToCameraInMonitor(viewIndex);
            }
        }

        private void GotoView()
        {
            int viewIndex = this.GetKeypatternAsInteger();

            Log.Info("Goto view {0}", viewIndex);

            // If main window is active always Goto view in main window.
            // Else always goto view in Monitor
            if (System.Windows.Application.Current.MainWindow.IsActive)
            {
                this.NavigateToViewInMainWindow(viewIndex);
            }
            else
            {
                this.NavigateToViewInMonitor(viewIndex);
            }
        }

        private void NavigateToViewInMonitor(int viewIndex)
        {
            // Values 0 or below, including the -1 meaning no number, step to the next view, or the
            // previous one with the modifier held.
            if (viewIndex > 0)
            {
                LayoutItem layoutItemToNavigate = this.GetLayoutItem(viewIndex);
                if (layoutItemToNavigate == null)
                {
                    return;
                }

                MonitorService.Instance.NavigateToView(layoutItemToNavigate);
            }
            else
            {
                if (this.isAltPressed)
                {
                    MonitorService.Instance.NavigateToPreviousView();
                }
                else
                {
                    MonitorService.Instance.NavigateToNextView();
                }
            }
        }

        private void NavigateToViewInMainWindow(int viewIndex)
        {
            IViewCache viewCache = this.cacheService.GetCache<IViewCache>(this.serverSelectionService.SelectedServerId);
            
            // With no views on the selected server, nothing happens and the workspace is not
            // switched.
            if (viewCache.RootViewFrame.GetAllViewGroupItems().Count == 0)
            {
                // if there are no views don't try to navigate
                return;
            }

            // Switches to LiveView unless LiveView or Recordings is already shown, so navigation
            // has a view to act on.
            if (this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.LiveView &&
                this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.Recordings)
            {
                this.selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.LiveView);
            }

            if (viewIndex > 0)
            {
                LayoutItem layoutItemToNavigate = this.GetLayoutItem(viewIndex);
                if (layoutItemToNavigate == null)
                {
                    return;
                }

                this.viewNavigationService.Navigate(layoutItemToNavigate, null);
            }
            else
            {
                if (this.isAltPressed)
                {
                    this.viewNavigationService.NavigateToPreviousView(true);
                }
                else
                {
                    this.viewNavigationService.NavigateToNextView(true);
                }
            }
        }

        private void NavigateToCameraInMonitor(int viewIndex)
        {
            if (viewIndex > 0)
            {
                CameraModel camera = this.GetCamera(viewIndex);
                if (camera == null)
                {
                    return;
                }

                MonitorService.Instance.NavigateToCamera(camera, null);
            }
            else
            {
                if (this.isAltPressed)
                {
                    MonitorService.Instance.NavigateToPreviousCamera();
                }
                else
                {
                    MonitorService.Instance.NavigateToNextCamera();
                }
            }
        }

        private LayoutItem GetLayoutItem(int viewIndex)
        {
            // An empty server id means no server is selected yet, so there is no view cache to
            // search.
            if (this.serverSelectionService.SelectedServerId == ServerId.Empty)
            {
                Log.Warn("Goto view {0} failed, view cache not ready", viewIndex);
                return null;
            }

            IViewCache viewCache = this.cacheService.GetCache<IViewCache>(this.serverSelectionService.SelectedServerId);

            LayoutItem layoutItemToGoto = viewCache.RootViewFrame.FindLayoutItemByIndex(viewIndex);
            if (layoutItemToGoto == null)
            {
                Log.Info("Could not find layout item {0}, on server {1}", viewIndex, this.serverSelectionService.SelectedServerId);
            }

            return layoutItemToGoto;
        }

        private CameraModel GetCamera(int viewIndex)
        {
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            ICameraCache cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);
            return cameraCache.FindByIndex(viewIndex);
        }

        private void NavigateToCameraInMainWindow(int cameraIndex)
        {
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            ICameraCache cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);
            // The workspace switch happens before the empty-camera check, so it takes place even
            // when there are no cameras.
            if (this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.LiveView &&
                this.selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.Recordings)
            {
                this.selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.LiveView);
            }

            // Without cameras, there is nothing to navigate to, by index or by step.
            if (cameraCache.List.Count <= 0)
            {
                return;
            }

            if (cameraIndex > 0)
            {
                this.NavigateToCameraInMain(cameraIndex);
            }
            else
            {
                if (this.isAltPressed)
                {
                    this.NavigateToPreviousCameraInMain();
                }
                else
                {
                   this.NavigateToNextCameraInMain();
                }
            }
        }

        private void NavigateToCameraInMain(int index)
        {
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            // No server selected means there is no camera cache to look in.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            ICameraCache cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);

            CameraModel cameraToView = cameraCache.FindByIndex(index);
            if (cameraToView == null)
            {
                return;
            }

            this.viewNavigationService.Navigate(cameraToView);
        }

        private void NavigateToPreviousCameraInMain()
        {
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            ICameraCache cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);
            
            if (cameraCache == null || cameraCache.List == null || cameraCache.List.Count == 0)
            {
                return;
            }

            // For example, with cameras A, B and C and B shown, this goes to A. With A shown, no
            // camera frame shown, or a camera not in the list, it wraps to C.
            if (this.liveViewControl.RootLayoutItem != null)
            {
                if (this.liveViewControl.RootLayoutItem.ViewFrame is CameraViewFrame currentFrame)
                {
                    int indexOfPreviousCamera = cameraCache.List.IndexOf(currentFrame.Camera);
                    if (indexOfPreviousCamera > 0)
                    {
                        CameraModel previousCamera = cameraCache.List.ElementAt(indexOfPreviousCamera - 1);
                        this.viewNavigationService.Navigate(previousCamera);

                        return;
                    }
                }
            }

            this.viewNavigationService.Navigate(cameraCache.List.Last());
        }

        private void NavigateToNextCameraInMain()
        {
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            ICameraCache cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);

            if (cameraCache == null || cameraCache.List == null || cameraCache.List.Count == 0)
            {
                return;
            }

            // For example, with cameras A, B and C and C shown, the index test fails and it wraps
            // to A. A camera not in the list gives -1, which also leads to A.
            if (this.liveViewControl.RootLayoutItem != null)
            {
                if (this.liveViewControl.RootLayoutItem.ViewFrame is CameraViewFrame currentFrame)
                {
                    int indexOfNextCamera = cameraCache.List.IndexOf(currentFrame.Camera);
                    if (indexOfNextCamera + 1 < cameraCache.List.Count)
                    {
                        CameraModel nextCamera = cameraCache.List.ElementAt(indexOfNextCamera + 1);
                        this.viewNavigationService.Navigate(nextCamera);

                        return;
                    }
                }
            }

            this.viewNavigationService.Navigate(cameraCache.List.First());
        }

        private int GetKeypatternAsInteger()
        {
            // Parses only the part before the first separator character. An empty or non-numeric
            // pattern returns -1, which callers treat as meaning no number.
            string[] strings = this.keyPatternHandler.KeyPattern.Pattern.Split(KeyPatternDO.Separator.ToCharArray()[0]);
            if (int.TryParse(strings[0], NumberStyles.Integer, CultureInfo.CurrentCulture, out int result))
            {
                return result;
            }

            return -1;
        }

        private static bool IsExecuteKey(int button)
        {
            // The same range the configuration filter checks, plus button 16.
            return button >= 12 && button <= 16;
        }

        private PlaybackControl GetPlaybackControl()
        {
            // The Lazy resolves the recordings control on first use. The result is null when there
            // is no active playback control.
            return this.recordingsControl.Value?.GetActivePlaybackControl();
        }
    }
}
