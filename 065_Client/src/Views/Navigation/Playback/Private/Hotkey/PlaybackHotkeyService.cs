/*
 * Registers a fixed set of sixteen playback hotkeys, each mapped to a callback that raises
 * HotkeyTriggered with the hotkey name and the argument passed in. Each callback returns whether a
 * subscriber marked the event handled. The service is marked SingleInstance, so every subscriber
 * shares one event and one Hotkeys dictionary.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Views.Navigation.Playback.Private.Hotkey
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
        /// Dictionary.Add throws on a duplicate name, so each hotkey can be added only once.
        /// </summary>
        private void AddHotkey(HotkeyName name)
        {
            Hotkeys.Add(name, (o) =>
            {
                // The lambda captures its own name. It returns Handled as left after all
                // subscribers run; with no subscribers, Handled keeps whatever value
                // HotkeyEventArgs starts with.
                var e = new HotkeyEventArgs(name, o);
                HotkeyTriggered?.Invoke(this, e);
                return e.Handled;
            });
        }
    }
}
