/*
 * Keypad input source: Init, Stop and a KeyUp event carrying KeypadEventArgs.
 */
using System;
using DirectInput = SharpDX.DirectInput;

namespace Client.Application.Hotkeys
{
    public interface IHotkeyKeypadHandler
    {
        event EventHandler<KeypadEventArgs> KeyUp;

        void Init();

        void Stop();
    }
}
