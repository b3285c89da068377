/*
 * Exposes three sequence hotkeys (next, previous, start/stop) as a map from name to handler. Each
 * handler wraps its argument in event args, raises HotkeyTriggered and returns whether a
 * subscriber marked the args handled.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using System;
using System.Collections.Generic;

namespace Client.Views.Sequence.Private.Hotkey
{
    [SingleInstance]
    class SequenceHotkeyService : ISequenceHotkeyService, IHotkeyPlugin
    {
        public SequenceHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            AddHotkey(HotkeyName.SequenceNext);
            AddHotkey(HotkeyName.SequencePrevious);
            AddHotkey(HotkeyName.SequenceStartStop);
        }

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
        public event EventHandler<HotkeyEventArgs> HotkeyTriggered;

        private void AddHotkey(HotkeyName name)
        {
            // Dictionary.Add throws on a duplicate name, so each name can be added only once. With
            // no subscriber, the handler returns Handled as it stands on fresh args.
            Hotkeys.Add(name, (o) =>
            {
                var eventArgs = new HotkeyEventArgs(name, o);
                HotkeyTriggered?.Invoke(this, eventArgs);
                return eventArgs.Handled;
            });
        }
    }
}
