/*
 * Wraps jog-shuttle, joystick and keypad input readings as event arguments, exposing the reading
 * plus a few values derived from it.
 */
using System;

using Telvonex.Core.Logging;


namespace Client.Application.Hotkey;

public class JogShuttleEventArgs : EventArgs
{
    public JogShuttleEventArgs(TelvonexJogShuttleState state)
    {
        State = state;
    }

    public TelvonexJogShuttleState State { get; }

    /// <summary>
    /// Returns the lowest-numbered button flag that is set, or -1 when none is set. For example,
    /// with buttons 2 and 4 set it returns 2, so only one pressed button is ever reported.
    /// </summary>
    public int KeyDownIndex
    {
        get
        {
            bool[] buttonCommands = State.GetButtonCommands();
            for (int i = 0; i < buttonCommands.Length; i++)
            {
                if (buttonCommands[i])
                {
                    return i;
                }
            }
            return -1;
        }
    }   
}

public class JoystickEventArgs : EventArgs
{
    public JoystickEventArgs(TelvonexJoystickState state)
    {
        State = state;
    }

    public TelvonexJoystickState State { get; }

    /// <summary>
    /// This is the only writable member here, so a handler can pass a decision back to whoever
    /// raised the event.
    /// </summary>
    public bool OverrideCursorMovement { get; set; }    
}

public class KeypadEventArgs : EventArgs
{
    public KeypadEventArgs(int keypadId, int buttonIndex, bool keyDown)
    {
        KeypadId = keypadId;
        ButtonIndex = buttonIndex;
        KeyDown = keyDown;
    }

    public int KeypadId { get; }
    public int ButtonIndex { get; }
    public bool KeyDown { get; }

    /// <summary>
    /// Casts the raw index to the keypad button enum; an index with no matching member still casts
    /// without error.
    /// </summary>
    public TelvonexJoystickModuleLib.KEYPAD_BUTTON Key => (TelvonexJoystickModuleLib.KEYPAD_BUTTON)ButtonIndex;
}
