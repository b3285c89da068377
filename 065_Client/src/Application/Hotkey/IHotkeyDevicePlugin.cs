using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for input device plugin.
    /// Hotkey plugin implements DevicePlugin and HotkeyPlugin.
    /// </summary>
    public interface IHotkeyDevicePlugin
    {
        /// <summary>
        /// Check if the hotkey is pressed by the user.
        /// </summary>
        /// <param name="hotkey">Hotkey to find.</param>
        /// <returns>True if the hotkey is pressed.</returns>
        bool IsPressed(HotkeyModel hotkey);
    }
}
