/*
 * Declares the fixed set of playback hotkeys and turns each one into an event. Every name maps to
 * a handler that raises HotkeyTriggered with that name and the caller's parameter. The handler
 * then returns whatever Handled is set to on the event args. Subscribers decide whether the key
 * was consumed by setting Handled.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using System.Collections.Generic;

namespace Client.Views.Tab.Playback.Private.Hotkey
{
    [SingleInstance]
    internal class PlaybackHotkeyService : IPlaybackHotkeyService, IHotkeyPlugin
    {
        public PlaybackHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            AddHotkey(HotkeyName.PlayPauseStream);
            AddHotkey(HotkeyName.StepBackward);
            AddHotkey(HotkeyName.StepForward);
            AddHotkey(HotkeyName.NextEvent);
            AddHotkey(HotkeyName.PreviousEvent);
            AddHotkey(HotkeyName.TimelineZoomIn);
            AddHotkey(HotkeyName.TimelineZoomOut);
            AddHotkey(HotkeyName.ToggleTimelineMarkers);
            AddHotkey(HotkeyName.AddBookmark);
            AddHotkey(HotkeyName.GotoNextBookmark);
            AddHotkey(HotkeyName.GotoPreviousBookmark);
            AddHotkey(HotkeyName.RefreshTimeline);
            AddHotkey(HotkeyName.GotoNowInTimeline);
            AddHotkey(HotkeyName.PlaybackSpeedUp);
            AddHotkey(HotkeyName.PlaybackSpeedDown);
            AddHotkey(HotkeyName.AddToExportList);
        }

        public event EventHandler<HotkeyEventArgs> HotkeyTriggered;

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each name may be registered only once.
        /// </summary>
        private void AddHotkey(HotkeyName name)
        {
            // The lambda captures the name, so one shared event can still tell subscribers which
            // hotkey fired.
            Hotkeys.Add(name, o =>
            {
                var args = new HotkeyEventArgs(name, o);
                HotkeyTriggered?.Invoke(this, args);
                // With no subscriber, the result is whatever Handled holds on a freshly created
                // args object.
                return args.Handled;
            });
        }
    }
}
