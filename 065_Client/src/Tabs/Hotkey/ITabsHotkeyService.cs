/*
 * Exposes one event that reports tab hotkeys through HotkeyEventArgs.
 */
using System;
using Client.Application.Hotkey;

namespace Client.Tabs.Hotkey
{
    public interface ITabsHotkeyService
    {
        event EventHandler<HotkeyEventArgs> TabHotKeyTriggered;
    }
}
