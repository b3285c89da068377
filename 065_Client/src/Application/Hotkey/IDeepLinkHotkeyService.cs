using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for <see cref="DeepLinkHotkeyService"/>.
    /// </summary>
    public interface IDeepLinkHotkeyService
    {
        /// <summary>
        /// Sends a signal that the hotkey has been triggered.
        /// </summary>
        /// <param name="hotkeyName">The name of the triggering hotkey.</param>
        void Trigger(HotkeyName hotkeyName);
    }
}
