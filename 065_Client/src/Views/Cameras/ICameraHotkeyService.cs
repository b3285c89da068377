using Client.Application.Hotkey;
using Client.Views.Navigation.Hotkey;
using System;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Handles hotkeys that can be handled by cameras
    /// </summary>
    public interface ICameraHotkeyService
    {
        /// <summary>
        /// Raised for a hotkey that a camera should handle.
        /// </summary>
        event EventHandler<HotkeyNavigateEventArgs> HotkeyTriggered;
    }
}
