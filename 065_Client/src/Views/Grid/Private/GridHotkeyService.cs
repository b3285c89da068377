/*
 * Registers the split next, split previous and toggle single split hotkeys as handlers in a
 * dictionary. Each handler raises HotkeyTriggered with the hotkey's name and returns whether a
 * subscriber marked the event handled.
 */
using System;
using System.Collections.Generic;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Telvonex.Core.DependencyInjection;

namespace Client.Views.Grid.Private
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
            // The lambda captures name and ignores its argument, and it returns false when there
            // are no subscribers. Dictionary.Add throws if a name is added twice.
            Hotkeys.Add(name, o =>
            {
                var e = new HotkeyEventArgs(name, 0);
                HotkeyTriggered?.Invoke(this, e);
                return e.Handled;
            });
        }
    }
}
