using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for <see cref="PressedHotkeyService"/>.
    /// </summary>
    public interface IPressedHotkeyService
    {
        /// <summary>
        /// Returns true if the requested hotkey is pressed.
        /// </summary>
        /// <param name="hotkey">The <see cref="HotkeyName"/> to check.</param>
        /// <returns>True if the requested hotkey is pressed, otherwise false.</returns>
        bool IsPressed(HotkeyName hotkey);
    }
}
