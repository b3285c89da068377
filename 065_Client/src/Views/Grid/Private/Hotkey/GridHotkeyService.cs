/*
 * Single-instance hotkey plugin for the grid view that registers three hotkeys: next split,
 * previous split and toggle single split view. Each Hotkeys entry is a callback that raises
 * HotkeyTriggered with the hotkey name and the caller's argument. It returns whether a subscriber
 * set Handled, or the initial Handled value when there are no subscribers.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Views.Grid.Private.Hotkey
{
    [SingleInstance]
    internal class GridHotkeyService : IGridHotkeyService, IHotkeyPlugin
    {
        public GridHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            AddHotkey(HotkeyName.SplitNext);
            AddHotkey(HotkeyName.SplitPrevious);
            AddHotkey(HotkeyName.ToggleSingleSplitView);
        }

        public event EventHandler<HotkeyEventArgs> HotkeyTriggered;

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        private void AddHotkey(HotkeyName name)
        {
            Hotkeys.Add(name,
                o =>
                {
                    var args = new HotkeyEventArgs(name, o);
                    HotkeyTriggered?.Invoke(this, args);
                    return args.Handled;
                });
        }
    }
}
