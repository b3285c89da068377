/*
 * Exposes the navigation hotkeys to the hotkey system as a name-to-handler table. Every handler
 * wraps its argument and the hotkey name in a HotkeyEventArgs, raises HotKeyTriggered, and returns
 * whether a subscriber marked the args Handled. The table is filled once in the constructor.
 */
namespace Client.Views.Tab.Hotkey.Private;

using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

[SingleInstance]
internal class NavigationHotkeyService : INavigationHotkeyService, IHotkeyPlugin
{
    public NavigationHotkeyService()
    {
        this.Hotkeys = new Dictionary<HotkeyName, Func<object?, bool>>();
        // Each name may be added only once, because Dictionary.Add throws on a duplicate key.
        this.AddHotkey(HotkeyName.NavigateToNextCameraOrView);
        this.AddHotkey(HotkeyName.NavigateToPreviousCameraOrView);
        this.AddHotkey(HotkeyName.TogglePlaybackMode);
        this.AddHotkey(HotkeyName.ToggleActionTab);
        this.AddHotkey(HotkeyName.NavigateToCameraById);
        this.AddHotkey(HotkeyName.NavigateToViewById);
    }

    public event EventHandler<HotkeyEventArgs>? HotKeyTriggered;

    public IDictionary<HotkeyName, Func<object?, bool>> Hotkeys { get; }

    /// <summary>
    /// The lambda captures name, so each entry reports its own hotkey no matter which subscriber
    /// handles it.
    /// </summary>
    private void AddHotkey(HotkeyName name)
        => this.Hotkeys.Add(name, o => {
            var args = new HotkeyEventArgs(name, o);
            this.HotKeyTriggered?.Invoke(this, args);
            return args.Handled;
        });
}
