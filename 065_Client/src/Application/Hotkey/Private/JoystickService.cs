/*
 * Connects a joystick device to hotkeys, cursor movement and PTZ control. Start subscribes to the
 * static joystick events, the user settings and the hotkey service, and Stop removes those
 * handlers and shuts the device down, so the two calls belong together. A button press records the
 * index and triggers each working hotkey whose joystick pattern matches, first through the plugins
 * and then through the hotkey service. A button release clears the index and sends releases. Move
 * events go to listeners first and then drive the cursor unless a camera is being steered or a
 * listener overrides it. currentSelectedCamera holds the camera under PTZ so it can be stopped on
 * a camera change, an error, or when mouse mode is forced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Telemetry;

using Client.Application.Hotkey.Settings;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Customization;

namespace Client.Application.Hotkey.Private
{
    [SingleInstance]
    internal class JoystickService : IJoystickService, IHotkeyDevicePlugin
    {
        /// <summary>
        /// Divisor that turns raw stick values into cursor speed; it is used only in
        /// OnJoystickMove.
        /// </summary>
        private const int CursorFactor = 12;
        private readonly ILog log = Log.Create();
        private readonly IEnumerable<IHotkeyPlugin> hotkeyPlugins;
        private readonly IHotkeyService hotkeyService;
        private readonly IHotkeySettings hotkeySettings;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ICustomizationClientSettings clientSettings;
        /// <summary>
        /// Camera last driven by MovePtz; null means the stick steers the cursor. MovePtz, StopPtz
        /// and the error and settings handlers keep it in step with the stop commands they send.
        /// </summary>
        private CameraModel currentSelectedCamera;
        /// <summary>
        /// Zero-based index of the button currently held, or null after a release; only one button
        /// is tracked, so a second press overwrites the first.
        /// </summary>
        private int? pressedKey;

        public JoystickService(IEnumerable<IHotkeyPlugin> hotkeyPlugins, IHotkeyService hotkeyService, IHotkeySettings hotkeySettings, IGeneralUserSettings generalUserSettings, ICustomizationClientSettings clientSettings)
        {
            this.hotkeyPlugins = hotkeyPlugins;
            this.hotkeyService = hotkeyService;
            this.hotkeySettings = hotkeySettings;
            this.generalUserSettings = generalUserSettings;
            this.clientSettings = clientSettings;
        }

        public event EventHandler<JoystickEventArgs> JoystickMoved;
        public event EventHandler JoystickError;
        /// <summary>
        /// While true, only button presses are ignored; releases and move events are still
        /// processed.
        /// </summary>
        public bool IsPaused { get; set; }
        /// <summary>
        /// Toggled each time the SwitchJoystickMode hotkey is reported by the hotkey service while
        /// the service is started.
        /// </summary>
        public bool IsUsingJoystickPlaybackControl { get; set; }
        public void Start()
        {
            log.Debug(() => "Hotkey JoystickService starting");
            // Application.Current is dereferenced here, so Start must run after the WPF
            // application object exists.
            TelvonexJoystick.JoystickStart(System.Windows.Application.Current.MainWindow);
            TelvonexJoystick.JoystickButtonDown += OnButtonDown;
            TelvonexJoystick.JoystickButtonUp += ButtonUp;
            TelvonexJoystick.JoystickMove += OnJoystickMove;
            TelvonexJoystick.JoystickError += OnJoystickError;
            generalUserSettings.PropertyChanged += OnGeneralUserSettingsChanged;
            hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        public void Stop()
        {
            generalUserSettings.PropertyChanged -= OnGeneralUserSettingsChanged;
            TelvonexJoystick.JoystickButtonDown -= OnButtonDown;
            TelvonexJoystick.JoystickButtonUp -= ButtonUp;
            TelvonexJoystick.JoystickMove -= OnJoystickMove;
            TelvonexJoystick.JoystickError -= OnJoystickError;
            hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            TelvonexJoystick.JoystickStop();
        }

        public void MovePtz(CameraModel camera, TelvonexJoystickState state)
        {
            // With mouse mode forced, moves are dropped without sending a stop; the settings
            // handler already stopped PTZ when the flag turned on.
            if (state != null && generalUserSettings.IsMouseMoveForced)
            {
                return;
            }

            // A null state also returns here, so stopping a camera goes through StopPtz rather
            // than MovePtz.
            if (camera == null || state == null)
            {
                return;
            }

            // Switching cameras stops the previous one first. Example: a move on camera B while A
            // is tracked sends zero pan, tilt and zoom to A, then drives B. With no tracked
            // camera, StopPtz only clears the field.
            if (currentSelectedCamera?.Id != camera.Id)
            {
                StopPtz(currentSelectedCamera);
            }

            // False means no PTZ access; clearing the field lets OnJoystickMove fall back to
            // moving the cursor.
            if (!JoystickControl.HandleMovement(state, camera))
            {
                currentSelectedCamera = null;
                return;
            }

            // The cursor is halted so it does not keep drifting while the stick drives a camera.
            CursorControl.Instance.ContinuousMove(0, 0);
            currentSelectedCamera = camera;
        }

        public void StopPtz(CameraModel camera)
        {
            if (camera != null)
            {
                JoystickControl.HandleMovement(null, camera);
            }

            // Cleared even for a null camera, which puts later moves back on the cursor path.
            currentSelectedCamera = null;
        }

        public bool IsPressed(HotkeyModel hotkey)
        {
            // Only the first joystick pattern of the hotkey is considered; any other joystick
            // patterns are ignored here.
            HotkeyPattern pattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Joystick);

            if (pattern == null || pressedKey == null)
            {
                return false;
            }

            return pressedKey.HasValue ? JoystickHelper.IsMatch(pressedKey.Value, pattern) : false;
        }

        private void ButtonUp(object sender, JoystickEventArgs e)
        {
            log.Debug(() => $"Hotkey Joystick ButtonUp: ButtonDownIndex={e.State.ButtonDownIndex}");

            // Cleared whichever button was released; then every working hotkey whose pattern
            // matches the released index is released.
            pressedKey = null;

            foreach (var hotkey in hotkeySettings.WorkingHotkeys)
            {
                HotkeyPattern pattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Joystick);

                // pattern is null for hotkeys without a joystick pattern, and IsMatch returns
                // false for those.
                if (JoystickHelper.IsMatch(e.State.ButtonDownIndex, pattern))
                {
                    Release(hotkey);
                }
            }
        }

        private void OnButtonDown(object sender, JoystickEventArgs e)
        {
            if (IsPaused)
            {
                log.Trace(() => $"Hotkey Joystick ButtonDown ignored: IsPaused={IsPaused}");
                return;
            }

            log.Debug(() => $"Hotkey Joystick ButtonDown: ButtonDownIndex={e.State.ButtonDownIndex}");

            // Recorded before triggering, so code run by Trigger that calls IsPressed sees this
            // button as held.
            pressedKey = e.State.ButtonDownIndex;

            foreach (var hotkey in hotkeySettings.WorkingHotkeys)
            {
                HotkeyPattern pattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Joystick);

                if (JoystickHelper.IsMatch(e.State.ButtonDownIndex, pattern))
                {
                    Trigger(hotkey);
                }
            }
        }

        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            // Events with neither the move flag nor the zoom flag set reach neither listeners nor
            // the cursor.
            if (!e.State.IsMoveDetected && !e.State.IsZoomDetected)
            {
                return;
            }

            // Listeners get a fresh args object and may set OverrideCursorMovement on it; the flag
            // is read below to decide whether the cursor moves.
            var eventData = new JoystickEventArgs(e.State);
            JoystickMoved?.Invoke(this, eventData);

            // With joystick mouse control deactivated in the client settings, the cursor is held
            // still after listeners have run.
            if (clientSettings.DeactivateJoystickMouseControl)
            {
                CursorControl.Instance.ContinuousMove(0, 0);
                return;
            }

            // The cursor follows the stick only when no camera is tracked or mouse mode is forced,
            // and no listener set OverrideCursorMovement; every other case stops the cursor.
            if (currentSelectedCamera is null || generalUserSettings.IsMouseMoveForced)
            {
                if (!eventData.OverrideCursorMovement)
                {
                    // Cursor speed is the raw telvonex divided by 12, truncated: X = 100 gives 8, and
                    // -11..11 give 0. Y is not inverted here, unlike tilt in JoystickControl.
                    CursorControl.Instance.ContinuousMove(e.State.X / CursorFactor, e.State.Y / CursorFactor);
                    return;
                }
            }
            
            CursorControl.Instance.ContinuousMove(0, 0);
        }
        
        private void OnJoystickError(object sender, EventArgs e)
        {
            // On a device error the cursor and any tracked camera are both halted, and the field
            // is cleared before listeners are told.
            CursorControl.Instance.ContinuousMove(0, 0);
            StopPtz(currentSelectedCamera);
            JoystickError?.Invoke(this, e);
        }

        private void Trigger(HotkeyModel hotkeyModel)
        {
            log.Debug(() => $"Hotkey Trigger called for hotkey: Name={hotkeyModel.Name}, Id={hotkeyModel.Id}");

            // If a hotkey is used to navigate to a camera, a new CameraId should be used, otherwise camera will not
            // be found
            object parameter = hotkeyModel.Id;

            // For the two navigate-by-id hotkeys that carry a ServerId, Id is wrapped together
            // with the server into a CameraId or ViewId. Every other hotkey, and one without a
            // ServerId, passes its plain Id.
            switch (hotkeyModel.Name)
            {
                case HotkeyName.NavigateToCameraById when hotkeyModel.ServerId.HasValue:
                    parameter = new CameraId(hotkeyModel.Id, (ServerId)hotkeyModel.ServerId.Value);
                    break;
                case HotkeyName.NavigateToViewById when hotkeyModel.ServerId.HasValue:
                    parameter = new ViewId(hotkeyModel.Id, (ServerId)hotkeyModel.ServerId.Value);
                    break;
            }

            var triggered = false;
            // The tab name is read before dispatch, so telemetry reports the tab that was current
            // when the button was pressed.
            var tabName = CustomUIComponentHandler.GetCurrentTabTelemetryName();

            Log.Context(() =>
            {
                // Every plugin that registers this hotkey name is called, in enumeration order.
                foreach (var plugin in hotkeyPlugins.Where(p => p.Hotkeys.ContainsKey(hotkeyModel.Name)))
                {
                    // The call comes before || so each plugin still runs after an earlier one has
                    // handled the hotkey.
                    triggered = plugin.Hotkeys[hotkeyModel.Name](parameter) || triggered;
                }

                log.Debug(() => $"Hotkey '{hotkeyModel.Name}' result: Handled={triggered}");

                // The hotkey service is notified after all plugins, whether or not one handled it;
                // triggered ends true if any of them did.
                triggered = hotkeyService.SendHotkeyTriggered(hotkeyModel.Name, parameter) || triggered;
            });

            if (!triggered)
            {
                log.Debug(() => $"Hotkey '{hotkeyModel.Name}' was not handled");
            }

            // Telemetry is sent for every press, handled or not, with "Joystick" as the input
            // source.
            UserInteractionTelemetry.SendHotkeyTelemetry(hotkeyModel.Name.ToString(), triggered, tabName, "Joystick");
        }

        private void Release(HotkeyModel hotkeyModel)
        {
            Log.Context(() =>
            {
                hotkeyService.SendHotkeyReleased(hotkeyModel.Name);
            });
        }

        private void OnGeneralUserSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to IsMouseMoveForced matter; the name is compared as an exact string.
            if (e.PropertyName != "IsMouseMoveForced")
            {
                return;
            }
            
            // Turning mouse mode on stops the tracked camera; turning it off halts the cursor.
            if (generalUserSettings.IsMouseMoveForced)
            {
                StopPtz(currentSelectedCamera);
            }
            else
            {
                CursorControl.Instance.ContinuousMove(0, 0);
            }
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (e.Name != HotkeyName.SwitchJoystickMode)
            {
                return;
            }

            // Each SwitchJoystickMode trigger flips the flag, so two triggers restore the previous
            // mode.
            IsUsingJoystickPlaybackControl = !IsUsingJoystickPlaybackControl;
        }
    }
}
