/*
 * Exposes a fixed table of camera hotkeys, built in the constructor. Each entry is a callback that
 * raises HotkeyTriggered with the hotkey name and the caller's argument. The callback then returns
 * the event's Handled value, so the caller learns whether a subscriber acted on the key.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Views.Navigation.Hotkey;

namespace Client.Views.Cameras.Private.Hotkey
{
    [SingleInstance]
    internal class CameraHotkeyService : ICameraHotkeyService, IHotkeyPlugin
    {
        #region Public Constructors

        public CameraHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            AddHotkey(HotkeyName.TakeSnapshot);
            AddHotkey(HotkeyName.ToggleMute);
            AddHotkey(HotkeyName.PtzTiltUp);
            AddHotkey(HotkeyName.PtzTiltDown);
            AddHotkey(HotkeyName.PtzPanLeft);
            AddHotkey(HotkeyName.PtzPanRight);
            AddHotkey(HotkeyName.PtzZoomIn);
            AddHotkey(HotkeyName.PtzZoomOut);
            AddHotkey(HotkeyName.PtzRestoreZoom);
            AddHotkey(HotkeyName.PlayPauseStream);
            AddHotkey(HotkeyName.ToggleInstantReplayMode);
            AddHotkey(HotkeyName.TimelineZoomIn);
            AddHotkey(HotkeyName.TimelineZoomOut);
            AddHotkey(HotkeyName.RefreshTimeline);
            AddHotkey(HotkeyName.GotoPresetByIndex);
        }

        #endregion Public Constructors

        #region Public Events

        public event EventHandler<HotkeyNavigateEventArgs> HotkeyTriggered;

        #endregion Public Events

        #region Public Properties

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Each call creates fresh event args, and the closure captures the name. Because
        /// Dictionary.Add is used, registering the same name twice throws ArgumentException.
        /// </summary>
        private void AddHotkey(HotkeyName name)
        {
            Hotkeys.Add(name, (o) =>
            {
                var e = new HotkeyNavigateEventArgs(name, o);
                HotkeyTriggered?.Invoke(this, e);
                // Reports whatever Handled holds after all subscribers have run.
                return e.Handled;
            });
        }

        #endregion Private Methods
    }
}
