/*
 * The four input devices a hotkey can be assigned from.
 */
namespace Client.Application.Hotkey.Settings;

public enum InputDevice
{
	Keyboard,
	Joystick,
	Jog,
	Keypad
}
