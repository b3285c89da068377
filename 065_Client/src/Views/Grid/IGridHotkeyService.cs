/*
 * Raises HotkeyTriggered with HotkeyEventArgs for grid hotkeys.
 */
using System;
using Client.Application.Hotkey;

namespace Client.Views.Grid
{
    public interface IGridHotkeyService
    {
        event EventHandler<HotkeyEventArgs> HotkeyTriggered;
    }
}
