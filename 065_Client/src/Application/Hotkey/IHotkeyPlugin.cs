using System;
using System.Collections.Generic;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for hotkey plugin used for defining hotkey functions.
    /// </summary>
    public interface IHotkeyPlugin
    {
        /// <summary>
        /// Gets the dictionary with hotkeys and associated actions.
        /// </summary>
        IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
    }
}
