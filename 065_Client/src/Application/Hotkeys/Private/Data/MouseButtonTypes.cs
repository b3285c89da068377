/*
 * Win32 mouse_event button flags; OR-ing left down and up, 0x02 | 0x04 = 0x06, gives a click.
 */
namespace Client.Application.Hotkeys.Private.Data
{
    using System;

    [Flags]
    public enum MouseButtonTypes
    {
        MouseLeftButtonDown = 0x02,
        MouseLeftButtonUp = 0x04,
        MouseRightButtonDown = 0x08,
        MouseRightButtonUp = 0x10
    }
}
