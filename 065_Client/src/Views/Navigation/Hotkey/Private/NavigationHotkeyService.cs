/*
 * Exposes six navigation hotkeys as a map from hotkey name to handler. Each handler wraps its
 * argument in event data, raises HotKeyTriggered for every subscriber and returns whether one of
 * them marked it handled.
 */
namespace Client.Views.Navigation.Hotkey.Private;

using Telvonex.Core.DependencyInjection;

using System;
using System.Collections.Generic;

using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

[SingleInstance]
internal class NavigationHotkeyService : INavigationHotkeyService, IHotkeyPlugin
{
    public event EventHandler<HotkeyEventArgs> HotKeyTriggered;

    public NavigationHotkeyService()
    {
        Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();

        AddHotkey(HotkeyName.NavigateToNextCameraOrView);
        AddHotkey(HotkeyName.NavigateToPreviousCameraOrView);
        AddHotkey(HotkeyName.TogglePlaybackMode);
        AddHotkey(HotkeyName.ToggleActionTab);
        AddHotkey(HotkeyName.NavigateToCameraById);
        AddHotkey(HotkeyName.NavigateToViewById);
    }

    public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

    private void AddHotkey(HotkeyName name)
    {
        // The lambda captures name, so each entry reports its own hotkey. Add throws if the same
        // name is added twice.
        Hotkeys.Add(name, o =>
        {
            var args = new HotkeyEventArgs(name, o);
            HotKeyTriggered?.Invoke(this, args);

            return args.Handled;
        });
    }
}
