/*
 * Declares a single event that is raised with hotkey args when a navigation hotkey fires.
 */
using System;
using Client.Application.Hotkey;

namespace Client.Views.Navigation.Hotkey
{
    public interface INavigationHotkeyService
    {
        event EventHandler<HotkeyEventArgs> HotKeyTriggered;
    }
}
