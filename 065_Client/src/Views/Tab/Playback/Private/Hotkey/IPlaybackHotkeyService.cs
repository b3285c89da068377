/*
 * Declares a source that raises an event when a playback hotkey triggers.
 */
using Client.Application.Hotkey;

namespace Client.Views.Tab.Playback.Private.Hotkey;

public interface IPlaybackHotkeyService
{
    event EventHandler<HotkeyEventArgs>? HotkeyTriggered;
}
