/*
 * Flag values for mouse button presses and releases, combinable bitwise.
 */
namespace Client.Application.Hotkey.Private;

[Flags]
public enum MouseButtonTypes
{
	MouseLeftButtonDown = 2,
	MouseLeftButtonUp = 4,
	MouseRightButtonDown = 8,
	MouseRightButtonUp = 16,
}
