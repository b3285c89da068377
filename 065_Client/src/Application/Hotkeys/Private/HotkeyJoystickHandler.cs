/*
 * Turns joystick input into cursor movement, camera PTZ and hotkey execution. Init starts the
 * device on the main window and subscribes to its move, button and error events. A move first goes
 * to HandleJoystickMovement, which passes it to a HotkeyJoystickMove subscriber if there is one,
 * otherwise to PTZ of the selected streaming camera; the cursor moves only when neither takes the
 * move. isMouseMoveForced, toggled by ToggleJoystickPtz, makes real moves skip PTZ and drive the
 * cursor. Button downs run hotkeys through the shared key pattern handler, and button ups release
 * mouse buttons.
 */
using System;
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.ApplicationWindow;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Properties;

namespace Client.Application.Hotkeys.Private
{
    /// <summary>
    /// Hotkey joystick handler
    /// </summary>
    [SingleInstance]
    public class HotkeyJoystickHandler : IHotkeyJoystickHandler
    {
        /// <summary>
        /// Joystick telvonex values are divided by this for cursor speed; an X of 120 moves 10, and
        /// values below 12 give 0.
        /// </summary>
        private const int CursorFactor = 12;
        private readonly IKeyPatternHandler keyPatternHandler;
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;
        private readonly ILiveViewControl liveViewControl;
        private readonly IMonitorService monitorService;
        /// <summary>
        /// When true, HandleJoystickMovement returns false at once for non-null states, so joystick
        /// moves drive the cursor instead of a camera.
        /// </summary>
        private bool isMouseMoveForced;

        /// <summary>Constructor</summary>
        public HotkeyJoystickHandler(IKeyPatternHandler keyPatternHandler, Lazy<IAcsMainWindowViewModel> mainWindowViewModel, ILiveViewControl liveViewControl, IMonitorService monitorService)
        {
            this.keyPatternHandler = keyPatternHandler;
            this.mainWindowViewModel = mainWindowViewModel;
            this.liveViewControl = liveViewControl;
            this.monitorService = monitorService;
        }

        /// <summary>
        /// On joystick move event
        /// </summary>
        public event EventHandler<JoystickEventArgs> HotkeyJoystickMove;

        /// <summary>
        /// KeyUp event
        /// </summary>
        public event EventHandler<JoystickEventArgs> KeyUp;

        /// <summary>
        /// Init joystick handler
        /// </summary>
        public void Init()
        {
            TelvonexJoystick.JoystickStart(mainWindowViewModel.Value.Window);
            TelvonexJoystick.JoystickMove += JoystickMove;
            TelvonexJoystick.JoystickButtonDown += JoystickButtonDown;
            TelvonexJoystick.JoystickButtonUp += JoystickButtonUp;
            TelvonexJoystick.JoystickError += JoystickError;
        }

        /// <summary>
        /// Stop joystick handler
        /// </summary>
        public void Stop()
        {
            TelvonexJoystick.JoystickMove -= JoystickMove;
            TelvonexJoystick.JoystickButtonDown -= JoystickButtonDown;
            TelvonexJoystick.JoystickButtonUp -= JoystickButtonUp;
            TelvonexJoystick.JoystickError -= JoystickError;
            TelvonexJoystick.JoystickStop();
        }

        /// <summary>
        /// Toggle joystick ptz function
        /// </summary>
        public void ToggleJoystickPtz()
        {
            isMouseMoveForced = !isMouseMoveForced;
            if (isMouseMoveForced)
            {
                // Turning cursor mode on passes a null state, which gets past the forced-mode
                // guard, to the subscriber or the camera; turning it off stops the cursor.
                HandleJoystickMovement(null);
            }
            else
            {
                CursorControl.Instance.ContinuousMove(0, 0);
            }
        }

        private void JoystickMove(object sender, JoystickEventArgs e)
        {
            // States with neither movement nor zoom, such as button-only states, are ignored here.
            if (!e.State.IsMoveDetected && !e.State.IsZoomDetected)
            {
                return;
            }

            // The cursor moves only for an unhandled movement; a handled move or an unhandled
            // zoom-only state sets the cursor to zero speed.
            if (!HandleJoystickMovement(e.State) && e.State.IsMoveDetected)
            {
                CursorControl.Instance.ContinuousMove(e.State.X / CursorFactor, e.State.Y / CursorFactor);
            }
            else
            {
                CursorControl.Instance.ContinuousMove(0, 0);
            }
        }

        private void JoystickButtonDown(object sender, JoystickEventArgs e)
        {
            // Buttons run while hotkeys execute or while the joystick itself is the device being
            // configured.
            if (!keyPatternHandler.IsInExecutionMode && keyPatternHandler.DeviceInConfiguration != HotkeyDeviceType.Joystick)
            {
                return;
            }


            bool[] buttonDowns = e.State.GetButtonDowns();
            // The last two array entries are not read; entry i is labelled i + 1, so index 0 is
            // button 1.
            for (int i = 0; i < buttonDowns.Length - 2; i++)
            {
                if (buttonDowns[i])
                {
                    // Each pressed button is tried as its own one-key pattern; the result is not
                    // checked, so an unassigned button does nothing.
                    keyPatternHandler.Clear();
                    keyPatternHandler.AddKey(string.Format(CultureInfo.CurrentCulture, Resources.Hotkeys_Button, i + 1), HotkeyDeviceType.Joystick, true);
                    keyPatternHandler.TryExecuteKeyPattern();
                }
            }
        }

        private void JoystickButtonUp(object sender, JoystickEventArgs e)
        {
            bool[] buttonUps = e.State.GetButtonUps();
            for (int i = 0; i < buttonUps.Length - 2; i++)
            {
                if (buttonUps[i])
                {
                    // The function name comes from a new KeyPatternHandler built on the
                    // IHotkeyInterpreter from the service locator, not from the injected handler.
                    KeyPatternHandler keyPatternHandler = new KeyPatternHandler(Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IHotkeyInterpreter>());
                    keyPatternHandler.Clear();
                    keyPatternHandler.AddKey(string.Format(CultureInfo.CurrentCulture, Resources.Hotkeys_Button, i + 1), HotkeyDeviceType.Joystick, true);
                    string functionName = keyPatternHandler.GetFunctionName();
                    // Only buttons assigned to the left or right mouse button function send a
                    // release; other functions get nothing on button up.
                    if (functionName == Resources.Function_LeftMouseButton)
                    {
                        CursorControl.MouseButtonCommand(Data.MouseButtonTypes.MouseLeftButtonUp);
                    }
                    else if (functionName == Resources.Function_RightMouseButton)
                    {
                        CursorControl.MouseButtonCommand(Data.MouseButtonTypes.MouseRightButtonUp);
                    }
                }
            }

            // KeyUp is raised for every button-up event, after any mouse releases, directly here
            // without UI-thread dispatch.
            if (KeyUp != null)
            {
                KeyUp(this, e);
            }
        }

        private void JoystickError(object sender, EventArgs e)
        {
            // On a device error, the cursor is stopped and a null state is passed on, as when
            // cursor mode is turned on.
            CursorControl.Instance.ContinuousMove(0, 0);
            HandleJoystickMovement(null);
        }

        private bool HandleJoystickMovement(TelvonexJoystickState state)
        {
            // A null state always gets past this guard, even in forced cursor mode.
            if (state != null && isMouseMoveForced)
            {
                return false;
            }

            // A subscriber takes over all movement, and the move counts as handled.
            if (HotkeyJoystickMove != null)
            {
                HotkeyJoystickMove(this, new JoystickEventArgs(state));
                return true;
            }

            var currentViewPageInLiveView = GetCurrentViewPageInLiveView();
            if (currentViewPageInLiveView == null)
            {
                Log.Info("No view page active.");
                return false;
            }

            CameraViewFrameViewModel cameraFrame;
            // A selected hotspot frame is followed to the camera frame it currently shows; if no
            // camera frame results, the monitor service's hotspot frame is tried next.
            var hotspotFrame = currentViewPageInLiveView.SelectedViewFrameViewModel as HotspotViewFrameViewModel;
            if (hotspotFrame != null)
            {
                cameraFrame = hotspotFrame.CurrentViewFrameViewModel as CameraViewFrameViewModel;
            }
            else
            {
                cameraFrame = currentViewPageInLiveView.SelectedViewFrameViewModel as CameraViewFrameViewModel;
            }
            
            if (cameraFrame == null && monitorService.HotspotViewFrame != null)
            {
                cameraFrame = monitorService.HotspotViewFrame.CurrentViewFrameViewModel as CameraViewFrameViewModel;
            }

            // Movement is also refused outside execution mode.
            if (cameraFrame == null || !keyPatternHandler.IsInExecutionMode)
            {
                Log.Info("No camera selected.");
                return false;
            }

            CameraViewFrame cameraViewFrame = cameraFrame.LayoutItem?.ViewFrame as CameraViewFrame;

            if (cameraFrame.IsLoaded && cameraFrame.PlayState == Client.LiveView.Views.UI.ViewFramePlayState.Playing)
            {
                // If the layout item holds no CameraViewFrame, mechanical PTZ is assumed. When it
                // is explicitly not used, the method returns false and the cursor is moved
                // instead.
                var isMechanicalPtzUsed = cameraViewFrame?.IsMechanicalPtzUsed ?? true;
                if (isMechanicalPtzUsed)
                {
                    // The PTZ controller's result decides whether the cursor also moves.
                    return JoystickControl.HandleMovement(state, cameraFrame.Camera);
                }
            }

            Log.Info("Joystick: No streaming from camera");
            return false;
        }

        private IViewPageViewModel GetCurrentViewPageInLiveView()
        {
            return liveViewControl.ActiveViewPageViewModel;
        }
    }
}
