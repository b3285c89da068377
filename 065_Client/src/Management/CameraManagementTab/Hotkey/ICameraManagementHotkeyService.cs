/*
 * Exposes one event through which camera management hotkey triggers arrive, carrying hotkey
 * navigation arguments.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Flyout;
using Client.Management.CameraManagementTab.Flyout;
using Client.Views.Navigation.Hotkey;

namespace Client.Management.CameraManagementTab.Hotkey
{
    public interface ICameraManagementHotkeyService
    {
        event EventHandler<HotkeyNavigateEventArgs> HotkeyTriggered;
    }
}
