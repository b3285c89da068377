namespace Client.Application.Hotkey.Mouse.Private
{
    using Client.Application.Hotkey.Settings;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// What callers use of <see cref="MouseHotkeyService"/>.
    /// </summary>
    internal interface IMouseHotkeyService
    {
        IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
    }
}
