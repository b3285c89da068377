using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.HotkeyTab
{
    /// <summary>
    /// Interface for hotkey name service.
    /// </summary>
    public interface IHotkeyNameService
    {
        /// <summary>
        /// Returns the group name of an hotkey.
        /// </summary>
        /// <param name="name">Hotkey name.</param>
        /// <returns>Returns the group name of the hotkey name input.</returns>
        string GetGroupName(HotkeyName name);

        /// <summary>
        /// Returns the action name of the input pattern.
        /// </summary>
        /// <param name="hotkey">Hotkey model.</param>
        /// <returns>Action name.</returns>
        string GetActionName(HotkeyModel hotkey);

        /// <summary>
        /// Returns the associated camera name, or empty.
        /// </summary>
        /// <param name="hotkey">Hotkey model.</param>
        /// <returns>Camera name.</returns>
        string GetCameraName(HotkeyModel hotkey);

        /// <summary>
        /// Returns the associated view name, or empty.
        /// </summary>
        /// <param name="hotkey">Hotkey model.</param>
        /// <returns>View name.</returns>
        string GetViewName(HotkeyModel hotkey);
    }
}
