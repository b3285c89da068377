/*
 * Exposes seven tab hotkeys to the hotkey system, each mapped to a callback that raises
 * TabHotKeyTriggered with that key's name and argument. The callback returns the event args'
 * Handled value once the subscribers have run, and as a single instance one event serves every
 * listener.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Tabs.Hotkey.Private;

[SingleInstance]
internal class TabsHotkeyService : ITabsHotkeyService, IHotkeyPlugin
{
    public TabsHotkeyService()
    {
        Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
        AddHotkey(HotkeyName.OpenLogs);
        AddHotkey(HotkeyName.OpenViews);
        AddHotkey(HotkeyName.OpenConfiguration);
        AddHotkey(HotkeyName.OpenHotkey);
        AddHotkey(HotkeyName.CloseTab);
        AddHotkey(HotkeyName.NavigateLeftTab);
        AddHotkey(HotkeyName.NavigateRightTab);
    }

    public event EventHandler<HotkeyEventArgs> TabHotKeyTriggered;

    public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
    /// <summary>
    /// Dictionary.Add throws on a repeated name, so each hotkey can be registered only once.
    /// </summary>
    private void AddHotkey(HotkeyName name)
    {
        Hotkeys.Add(name, o =>
        {
            var e = new HotkeyEventArgs(name, o);
            TabHotKeyTriggered?.Invoke(this, e);
            return e.Handled;
        });
    }
}
