namespace Client.Management.DeviceManagement.Hotkey;

using System;

/// <summary>
/// Raises hotkey events for the device management view.
/// </summary>
public interface ICameraManagementHotkeyService
{
    /// <summary>
    /// Occurs when [hotkey triggered].
    /// </summary>
    event EventHandler<Client.Application.Hotkey.HotkeyEventArgs> HotkeyTriggered;
}
