/*
 * Joystick input source: Init and Stop, KeyUp and movement events both carrying JoystickEventArgs,
 * and a PTZ toggle.
 */
using System;
using DirectInput = SharpDX.DirectInput;

namespace Client.Application.Hotkeys
{
    public interface IHotkeyJoystickHandler
    {
        event EventHandler<JoystickEventArgs> HotkeyJoystickMove;

        event EventHandler<JoystickEventArgs> KeyUp;

        void Init();

        void Stop();

        void ToggleJoystickPtz();
    }
}
