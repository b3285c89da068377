/*
 * Raises HotkeyTriggered with HotkeyEventArgs for sequence hotkeys.
 */
using System;
using Client.Application.Hotkey;

namespace Client.Views.Sequence
{
    public interface ISequenceHotkeyService
    {
        event EventHandler<HotkeyEventArgs> HotkeyTriggered;
    }
}
