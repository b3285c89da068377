/*
 * Event argument types for hotkey notifications. Two of them carry the hotkey models that were
 * added or deleted. The third carries a triggered hotkey name with its parameter, plus a Handled
 * flag that a handler can set but not clear.
 */
using System;
using System.Collections.Generic;

using Client.Application.Hotkey.Settings;


namespace Client.Application.Hotkey;

public class HotkeyAddedEventArgs : EventArgs
{
    public HotkeyAddedEventArgs(IReadOnlyCollection<HotkeyModel> hotkeyModels)
    {
        HotkeyModels = hotkeyModels;
    }

    public IReadOnlyCollection<HotkeyModel> HotkeyModels { get; }
}

public class HotkeyDeletedEventArgs : EventArgs
{
    public HotkeyDeletedEventArgs(IReadOnlyCollection<HotkeyModel> hotkeyModels)
    {
        HotkeyModels = hotkeyModels;
    }

    public IReadOnlyCollection<HotkeyModel> HotkeyModels { get; }
}

public class HotkeyEventArgs : EventArgs
{
    public HotkeyEventArgs(HotkeyName name, object parameter)
    {
        Name = name;
        Parameter = parameter;
    }

    public HotkeyName Name { get; }
    public object Parameter { get; }
    public bool Handled { get; private set; }

    /// <summary>
    /// This is one-way: once called, Handled stays true for the life of this instance.
    /// </summary>
    public void SetHandled() => Handled = true;
}
