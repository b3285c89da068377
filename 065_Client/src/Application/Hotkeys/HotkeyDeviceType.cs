/*
 * Hotkey input device kinds; Joystick, being first, is the default value.
 */
namespace Client.Application.Hotkeys
{
    public enum HotkeyDeviceType
    {
        Joystick,
        JogShuttle,
        Keypad,
        Keyboard,
        Any,
    }
}
