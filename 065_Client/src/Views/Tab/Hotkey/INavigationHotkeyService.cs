/*
 * Raises HotKeyTriggered with HotkeyEventArgs for navigation hotkeys.
 */
using System;
using Client.Application.Hotkey;

namespace Client.Views.Tab.Hotkey
{
    public interface INavigationHotkeyService
    {
        event EventHandler<HotkeyEventArgs> HotKeyTriggered;
    }
}
