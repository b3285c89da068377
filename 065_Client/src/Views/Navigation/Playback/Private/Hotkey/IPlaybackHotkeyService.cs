using System;
using Client.Application.Hotkey;

namespace Client.Views.Navigation.Playback.Private.Hotkey
{
    /// <summary>
    /// Playback hotkeys are passed on without filtering; subscribers must check IsActive
    /// themselves.
    /// </summary>
    public interface IPlaybackHotkeyService
    {
        /// <summary>
        /// Fires when the a hotkey has triggered an event for the playback service.
        /// NOTE: 
        /// There is no filtering on what should trigger or not, this has to be done
        /// by the end user by checking the UserInterface or IsActive commands
        /// </summary>
        event EventHandler<HotkeyEventArgs> HotkeyTriggered;
    }
}
