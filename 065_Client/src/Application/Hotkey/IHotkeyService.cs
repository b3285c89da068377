using System;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey;

/// <summary>
/// Interface for HotkeyService.
/// </summary>
public interface IHotkeyService
{
    /// <summary>
    /// Whenever the hotkey is changed.
    /// </summary>
    event EventHandler<EventArgs> HotkeyChanged;

    /// <summary>
    /// Occurs when a key is pressed.
    /// Returns true if event has been handled.
    /// </summary>
    event EventHandler<HotkeyEventArgs> HotkeyTriggered;

    /// <summary>
    /// Occurs when a key is released.
    /// </summary>
    event EventHandler<HotkeyEventArgs> HotkeyReleased;

    /// <summary>
    /// Sends a signal from hotkey plugin that hotkey is activated (key has been pressed).
    /// </summary>
    /// <param name="name">The name of the hotkey.</param>
    /// <param name="parameter">The parameter send to hotkeyEvent.</param>
    /// <returns>Returns true if event has been handled.</returns>
    bool SendHotkeyTriggered(HotkeyName name, object parameter = null);

    /// <summary>
    /// Sends a signal from hotkey plugin that hotkey is released.
    /// Required for hotkeys that require more than one key press, etc.
    /// </summary>
    /// <param name="name">The name of the hotkey.</param>
    /// <returns>Returns true if event has been handled.</returns>
    bool SendHotkeyReleased(HotkeyName name);

    /// <summary>
    /// Invokes the hotkey changed event.
    /// </summary>
    void SendHotkeyChangedEvent();
}
